using System.Collections.Generic;
using DataStructures.Graphs;

namespace Plumber
{
    /// <summary>
    /// Graph lookups for the editor's drawing.
    /// </summary>
    public static class GraphHelper
    {
        /// <summary>
        /// The steps of a drawn path between cells that the grid joins, each as previous cell to
        /// next cell (a cell passed twice keeps its last step).
        /// </summary>
        public static Dictionary<int, int> GetEdges(IGraph<int> grid, List<int> path)
        {
            Dictionary<int, int> edges = new Dictionary<int, int>();
            for (int i = 1; i < path.Count; i++)
            {
                if (grid.HasEdge(path[i - 1], path[i]))
                {
                    edges[path[i - 1]] = path[i];
                }
            }
            return edges;
        }
    }
}
