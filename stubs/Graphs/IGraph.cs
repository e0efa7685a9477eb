// Stand-in for the DataStructures.Graphs library: the graph interface and its edge.
using System.Collections.Generic;

namespace DataStructures.Graphs
{
    public interface IEdge<T>
    {
        T Source { get; }
        T Destination { get; }
    }

    public interface IGraph<T>
    {
        int VerticesCount { get; }
        /// <summary>In the order they were added.</summary>
        IEnumerable<T> Vertices { get; }
        /// <summary>Each edge once (an undirected edge is not listed again the other way round).</summary>
        IEnumerable<IEdge<T>> Edges { get; }
        bool HasVertex(T vertex);
        bool AddVertex(T vertex);
        bool RemoveVertex(T vertex);
        bool HasEdge(T source, T destination);
        bool AddEdge(T source, T destination);
        bool RemoveEdge(T source, T destination);
    }
}
