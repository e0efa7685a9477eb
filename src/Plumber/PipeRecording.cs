using System;
using System.Collections.Generic;
using DataStructures.Graphs;

namespace Plumber
{
    /// <summary>
    /// What the editor has drawn: per colour a graph of cells (vertex = row * columns + column) whose
    /// edges join neighbour cells, and the sources and destinations placed on it. Each change raises
    /// OnGraphChanged with the colour of the graph.
    /// </summary>
    public static class PipeRecording
    {
        /// <summary>
        /// Every cell of the grid, with an edge to each of its four neighbours.
        /// </summary>
        public static DirectedDenseGraph<int> baseDirectedDenseGraph = new DirectedDenseGraph<int>();

        public static List<PathNode> pathEndPoints = new List<PathNode>();

        public static event Action<EColor> OnGraphChanged;

        private static readonly Dictionary<EColor, IGraph<int>> graphs = new Dictionary<EColor, IGraph<int>>();
        private static int maxRow;
        private static int maxCell;

        public static void SetBaseDirectedDenseGraph(int maxRow, int maxCell)
        {
            PipeRecording.maxRow = maxRow;
            PipeRecording.maxCell = maxCell;
            baseDirectedDenseGraph = new DirectedDenseGraph<int>();
            for (int v = 0; v < maxRow * maxCell; v++)
            {
                baseDirectedDenseGraph.AddVertex(v);
            }
            baseDirectedDenseGraph.GetPosition(baseDirectedDenseGraph.Vertices, maxRow, maxCell, false, false, true);
        }

        public static IGraph<int> GetGraph(EColor eColor)
        {
            IGraph<int> graph;
            if (!graphs.TryGetValue(eColor, out graph))
            {
                graph = new UndirectedSparseGraph<int>();
                graphs[eColor] = graph;
            }
            return graph;
        }

        public static void AddVertex(EColor eColor, int vertex)
        {
            GetGraph(eColor).AddVertex(vertex);
            CallGraphChanged(eColor);
        }

        /// <summary>
        /// Removes the vertex with its edges.
        /// </summary>
        public static void RemoveVertext(EColor eColor, int vertex)
        {
            GetGraph(eColor).RemoveVertex(vertex);
            CallGraphChanged(eColor);
        }

        public static bool ContainsVertext(EColor eColor, int vertex)
        {
            return GetGraph(eColor).HasVertex(vertex);
        }

        public static void AddEdge(EColor eColor, int source, int destination)
        {
            GetGraph(eColor).AddEdge(source, destination);
            CallGraphChanged(eColor);
        }

        public static void RemoveEdge(EColor eColor, int source, int destination)
        {
            GetGraph(eColor).RemoveEdge(source, destination);
            CallGraphChanged(eColor);
        }

        public static bool HasEdge(EColor eColor, int source, int destination)
        {
            return GetGraph(eColor).HasEdge(source, destination);
        }

        /// <summary>
        /// True for two neighbour cells of the grid.
        /// </summary>
        public static bool ValidEdge(int source, int destination)
        {
            return baseDirectedDenseGraph.HasEdge(source, destination);
        }

        /// <summary>
        /// The vertices joined to two or more neighbours, each with the directions of its edges: the
        /// cells that need a path pipe.
        /// </summary>
        public static Dictionary<int, List<EDirection>> GetGreaterTwo(EColor eColor)
        {
            Dictionary<int, List<EDirection>> result = new Dictionary<int, List<EDirection>>();
            foreach (var item in GetDirections(eColor))
            {
                if (item.Value.Count >= 2)
                {
                    result.Add(item.Key, item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// The placed sources (First) or destinations (Last) that have an edge, each with the
        /// directions of its edges.
        /// </summary>
        public static Dictionary<int, List<EDirection>> GetEndPointsDirections(EColor eColor, EPipeType ePipeType)
        {
            Dictionary<int, List<EDirection>> directions = GetDirections(eColor);
            Dictionary<int, List<EDirection>> result = new Dictionary<int, List<EDirection>>();
            foreach (PathNode node in pathEndPoints)
            {
                if (node.ePipeType == ePipeType && directions.ContainsKey(node.Value))
                {
                    result[node.Value] = directions[node.Value];
                }
            }
            return result;
        }

        public static void CallGraphChanged(EColor eColor)
        {
            if (OnGraphChanged != null)
            {
                OnGraphChanged(eColor);
            }
        }

        public static void Clear()
        {
            graphs.Clear();
            pathEndPoints.Clear();
        }

        /// <summary>
        /// The directions of each vertex's edges, West, East, North, South.
        /// </summary>
        private static Dictionary<int, List<EDirection>> GetDirections(EColor eColor)
        {
            IGraph<int> graph = GetGraph(eColor);
            Dictionary<int, List<EDirection>> result = new Dictionary<int, List<EDirection>>();
            foreach (Position position in graph.GetPosition(graph.Vertices, maxRow, maxCell, true))
            {
                if (position.diretion2v.Count > 0)
                {
                    result.Add(position.Vertex, new List<EDirection>(position.diretion2v.Keys));
                }
            }
            return result;
        }
    }
}
