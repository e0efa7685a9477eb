// Stand-in for the DataStructures.Graphs library: the shared body of its graph classes
// (adjacency lists keyed by vertex, vertices and neighbours kept in the order added).
using System.Collections.Generic;

namespace DataStructures.Graphs
{
    public abstract class Graph<T> : IGraph<T>
    {
        sealed class Edge : IEdge<T>
        {
            public T Source { get; set; }
            public T Destination { get; set; }
        }

        readonly List<T> vertices = new List<T>();
        readonly Dictionary<T, List<T>> adjacent = new Dictionary<T, List<T>>();

        public abstract bool IsDirected { get; }
        public int VerticesCount { get { return vertices.Count; } }
        public IEnumerable<T> Vertices { get { return vertices.ToArray(); } }

        public IEnumerable<IEdge<T>> Edges
        {
            get
            {
                List<IEdge<T>> list = new List<IEdge<T>>();
                HashSet<T> done = new HashSet<T>();
                foreach (T v in vertices)
                {
                    foreach (T w in adjacent[v])
                        if (IsDirected || !done.Contains(w)) list.Add(new Edge { Source = v, Destination = w });
                    done.Add(v);
                }
                return list;
            }
        }

        public bool HasVertex(T vertex) { return vertex != null && adjacent.ContainsKey(vertex); }

        public bool AddVertex(T vertex)
        {
            if (HasVertex(vertex)) return false;
            vertices.Add(vertex);
            adjacent[vertex] = new List<T>();
            return true;
        }

        public bool RemoveVertex(T vertex)
        {
            if (!HasVertex(vertex)) return false;
            foreach (T v in vertices) adjacent[v].Remove(vertex);
            vertices.Remove(vertex);
            adjacent.Remove(vertex);
            return true;
        }

        public bool HasEdge(T source, T destination)
        {
            return HasVertex(source) && HasVertex(destination) && adjacent[source].Contains(destination);
        }

        public bool AddEdge(T source, T destination)
        {
            if (!HasVertex(source) || !HasVertex(destination) || HasEdge(source, destination)) return false;
            adjacent[source].Add(destination);
            if (!IsDirected && !EqualityComparer<T>.Default.Equals(source, destination)) adjacent[destination].Add(source);
            return true;
        }

        public bool RemoveEdge(T source, T destination)
        {
            if (!HasEdge(source, destination)) return false;
            adjacent[source].Remove(destination);
            if (!IsDirected) adjacent[destination].Remove(source);
            return true;
        }

        public IEnumerable<T> Neighbours(T vertex) { return adjacent[vertex].ToArray(); }
    }

    /// <summary>Edges go both ways.</summary>
    public class UndirectedSparseGraph<T> : Graph<T>
    {
        public override bool IsDirected { get { return false; } }
    }

    /// <summary>Each edge goes one way, from source to destination.</summary>
    public class DirectedDenseGraph<T> : Graph<T>
    {
        public override bool IsDirected { get { return true; } }
    }
}
