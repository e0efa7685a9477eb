/*
 * Extends integer sequences with a linear membership test and a linear count, and turns a
 * grid-shaped graph into per-cell neighbour lists. GetPosition numbers cells row-major as row *
 * maxCell + cell and walks every cell once. For each cell that has at least one adjacent vertex,
 * it builds a Position that maps each direction to that neighbour's vertex. Flags let the same
 * walk add missing vertices and edges to the graph in place, and keep only neighbours already
 * joined by an edge.
 */
using System.Collections.Generic;

namespace Plumber
{
    public static class GraphExtension
    {
        /// <summary>
        /// Enumerates until the first match, so a lazy sequence is evaluated again on every call.
        /// </summary>
        public static bool Contains(this IEnumerable<int> ables, int v)
        {
            foreach (var item in ables)
            {
                if (item == v)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts by enumerating every item, O(n), even for collections that already know their
        /// size.
        /// </summary>
        public static int Count(this IEnumerable<int> ables)
        {
            int k = 0;
            foreach (var item in ables)
            {
                k++;
            }
            return k;
        }
        /// <summary>
        /// Returns one Position per cell that has a neighbouring vertex when it is visited. Cells
        /// without one are left out, so a list index is not a vertex number. The capacity is only a
        /// sizing hint.
        /// </summary>
        public static List<Position> GetPosition(this DataStructures.Graphs.IGraph<int> G, IEnumerable<int> useVertices, int maxRow, int maxCell, bool validEdge = false, bool addVertex = false, bool addEdges = false)
        {
            List<Position> positions = new List<Position>(G.VerticesCount);

            for (int i = 0; i < maxRow; i++)
            {
                for (int j = 0; j < maxCell; j++)
                {
                    // Row-major number: with maxCell = 5, row 2 cell 3 gives 2 * 5 + 3 = 13.
                    int temp = (i) * maxCell + j;
                    if (addVertex)
                    {
                        if (!G.HasVertex(temp))
                        {
                            G.AddVertex(temp);
                        }
                    }
                    // A neighbour outside the grid becomes -1, which HasVertex rejects as long as
                    // -1 is not a vertex. With maxRow 3 and maxCell 5, cell 13 gets East 14, West
                    // 12 and North 8, and South -1 because row 3 is out of range.
                    int cell_next = j+1 >= maxCell ? -1 : i * maxCell + (j + 1);
                    int row_next = i+1 >= maxRow ? -1 : (i + 1) * maxCell + (j);
                    int cell_last = j - 1 < 0 ? -1 : i * maxCell + (j - 1);
                    int row_last = i - 1 < 0 ? -1 : (i - 1) * maxCell + (j);
                    // The two queues are filled in lockstep, so the nth direction always pairs
                    // with the nth neighbour vertex.
                    Queue<EDirection> directions = new Queue<EDirection>();
                    Queue<int> dicVs = new Queue<int>();
                    //West-->East-->North-->South
                    if (G.HasVertex(cell_last))
                    {
                        directions.Enqueue(EDirection.West);
                        dicVs.Enqueue(cell_last);
                    }
                    if (G.HasVertex(cell_next))
                    {
                        directions.Enqueue(EDirection.East);
                        dicVs.Enqueue(cell_next);
                    }
                    if (G.HasVertex(row_last))
                    {
                        directions.Enqueue(EDirection.North);
                        dicVs.Enqueue(row_last);
                    }
                    if (G.HasVertex(row_next))
                    {
                        directions.Enqueue(EDirection.South);
                        dicVs.Enqueue(row_next);
                    }

                    // Neighbours are tested with HasVertex before any vertex is added for them.
                    // With addVertex on a sparse graph, a neighbour later in the scan is not yet a
                    // vertex and is not listed for this cell.
                    if (directions.Count > 0)
                    {
                        Position position = null;

                        while (directions.Count > 0)
                        {
                            if (position == null)
                            {
                                position = new Position(temp);
                            }
                            EDirection ed = directions.Dequeue();
                            int temp_vv = dicVs.Dequeue();

                            if (addVertex)
                            {
                                if (!G.HasVertex(temp_vv))
                                {
                                    G.AddVertex(temp_vv);
                                }
                            }

                            // Adds only the edge from this cell to the neighbour; the other
                            // direction is added when the neighbour's own turn comes.
                            if (addEdges)
                            {
                                if (!G.HasEdge(temp, temp_vv))
                                {
                                    G.AddEdge(temp, temp_vv);
                                }
                            }

                            // Without validEdge every adjacent vertex is kept. With it, only
                            // neighbours joined by an edge from this cell are kept, and the
                            // Position is still added even if none remain.
                            bool contains = true;
                            if (validEdge)
                            {
                                contains = G.HasEdge(temp, temp_vv);
                            }

                            if (contains)
                            {
                                position.AddValue(ed, temp_vv);
                            }

                        }
                        positions.Add(position);
                    }

                }
            }

            return positions;
        }
    }
}
