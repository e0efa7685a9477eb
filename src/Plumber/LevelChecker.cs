using System;
using System.Collections.Generic;
using DataStructures.Graphs;

namespace Plumber
{
    /// <summary>
    /// Follows the water of a level's pipes. Two pipes join when an opening of one faces an opening
    /// of the other across their cells' shared side; the water of a joined group is the mix of its
    /// sources' colours. A level is solved when no opening leads nowhere, every pipe has water and
    /// each destination gets water of its own colour. It is built once per level, and each check
    /// reads the pipes that the grid's cells hold then: the editor takes pipes away and puts new
    /// ones in as it draws.
    /// </summary>
    public class LevelChecker
    {
        private readonly ILevelCheckerCallBack callBack;
        private readonly int maxRow;
        private readonly int maxCell;
        /// <summary>
        /// The pipes read for the check under way.
        /// </summary>
        private List<PipeComponent> pipes;

        /// <summary>
        /// callBack may be null (the editor reads the results itself); vertices are the cells of
        /// the pipes.
        /// </summary>
        public LevelChecker(ILevelCheckerCallBack callBack, int maxRow, int maxCell, List<int> vertices)
        {
            this.callBack = callBack;
            this.maxRow = maxRow;
            this.maxCell = maxCell;
        }

        /// <summary>
        /// The pipes standing when the checker is built. Each check reads the cells again, so they
        /// are not kept.
        /// </summary>
        public void SetPipes(List<PipeComponent> pipes)
        {
        }

        /// <summary>
        /// The pipes now in the cells of the grid (a pooled cell put away is inactive and holds none).
        /// </summary>
        private void ReadPipes()
        {
            pipes = new List<PipeComponent>();
            PipePoint.PipePoints.ForEach(cell => pipes.AddRange(cell.GetPipeComponents()));
        }

        /// <summary>
        /// Colours each pipe but the sources and destinations with its water (white for none), and
        /// reports when a pipe got water it had not.
        /// </summary>
        public void RebuildColor()
        {
            ReadPipes();
            Dictionary<PipeComponent, EColor> water = FindWater(Join(new List<PipeComponent>()));
            bool connectedNew = false;
            foreach (PipeComponent pipe in pipes)
            {
                if (pipe.BasePipe.IsSourceOrDestination())
                {
                    continue;
                }
                EColor color;
                if (!water.TryGetValue(pipe, out color))
                {
                    color = EColor.White;
                }
                connectedNew |= pipe.eColor == EColor.White && color != EColor.White;
                pipe.eColor = color;
            }
            if (connectedNew && callBack != null)
            {
                callBack.OnConnectedNewPipe();
            }
        }

        /// <summary>
        /// Checks the level and tells the callback: completed, a data error, or the failure.
        /// </summary>
        public void CheckLevelCompleted()
        {
            CheckLevelCompleted((result, msg, failurePipes) =>
            {
                if (callBack == null)
                {
                    return;
                }
                if (result == ECheckResult.Success)
                {
                    callBack.OnLevelCompleted();
                }
                else if (result == ECheckResult.DataError)
                {
                    callBack.OnLevelDataError(msg);
                }
                else
                {
                    callBack.OnLevelCheckFailure(result, msg, failurePipes);
                }
            });
        }

        /// <summary>
        /// Checks the level and hands the result, a message and the pipes at fault to onChecked.
        /// </summary>
        public void CheckLevelCompleted(Action<ECheckResult, string, List<PipeComponent>> onChecked)
        {
            ReadPipes();
            List<PipeComponent> leaking = new List<PipeComponent>();
            Dictionary<PipeComponent, EColor> water = FindWater(Join(leaking));
            List<PipeComponent> destinations = pipes.FindAll(p => p.BasePipe.IsDestination());
            List<PipeComponent> dry = pipes.FindAll(p => !water.ContainsKey(p));
            List<PipeComponent> wrongColor = destinations.FindAll(p => water.ContainsKey(p) && water[p] != p.eColor);

            if (destinations.Count == 0 || !pipes.Exists(p => p.BasePipe.IsSource()))
            {
                onChecked(ECheckResult.DataError, "The level has no source or no destination", new List<PipeComponent>());
            }
            else if (leaking.Count > 0)
            {
                onChecked(ECheckResult.Leak, "A pipe leads nowhere", leaking);
            }
            else if (dry.Count > 0)
            {
                onChecked(ECheckResult.Unconnected, "A pipe gets no water", dry);
            }
            else if (wrongColor.Count > 0)
            {
                onChecked(ECheckResult.WrongColor, "A destination gets the wrong colour", wrongColor);
            }
            else
            {
                onChecked(ECheckResult.Success, string.Empty, new List<PipeComponent>());
            }
        }

        /// <summary>
        /// The graph of joined pipes; each pipe with an opening that meets no opening goes to leaking.
        /// </summary>
        private UndirectedSparseGraph<PipeComponent> Join(List<PipeComponent> leaking)
        {
            UndirectedSparseGraph<PipeComponent> graph = new UndirectedSparseGraph<PipeComponent>();
            pipes.ForEach(p => graph.AddVertex(p));
            foreach (PipeComponent pipe in pipes)
            {
                foreach (EDirection direction in pipe.BasePipe.GetCurrentFrontConnectDirections())
                {
                    int next = Neighbour(pipe.Vertex, direction);
                    EDirection back = (EDirection)(((int)direction + 2) % 4);
                    List<PipeComponent> joined = pipes.FindAll(p => next != -1 && p.Vertex == next
                        && p.BasePipe.GetCurrentFrontConnectDirections().Contains(back));
                    if (joined.Count == 0 && !leaking.Contains(pipe))
                    {
                        leaking.Add(pipe);
                    }
                    joined.ForEach(p => graph.AddEdge(pipe, p));
                }
            }
            return graph;
        }

        /// <summary>
        /// The pipes that have water, with its colour.
        /// </summary>
        private Dictionary<PipeComponent, EColor> FindWater(UndirectedSparseGraph<PipeComponent> graph)
        {
            Dictionary<PipeComponent, EColor> water = new Dictionary<PipeComponent, EColor>();
            HashSet<PipeComponent> seen = new HashSet<PipeComponent>();
            foreach (PipeComponent start in pipes)
            {
                if (!seen.Add(start))
                {
                    continue;
                }
                List<PipeComponent> group = new List<PipeComponent> { start };
                for (int i = 0; i < group.Count; i++)
                {
                    foreach (PipeComponent next in graph.Neighbours(group[i]))
                    {
                        if (seen.Add(next))
                        {
                            group.Add(next);
                        }
                    }
                }
                List<PipeComponent> sources = group.FindAll(p => p.BasePipe.IsSource());
                if (sources.Count == 0)
                {
                    continue;
                }
                EColor color = EColor.White;
                sources.ForEach(s => color |= s.eColor);
                group.ForEach(p => water[p] = color);
            }
            return water;
        }

        /// <summary>
        /// The cell next to a cell in a direction, or -1 off the grid.
        /// </summary>
        private int Neighbour(int vertex, EDirection direction)
        {
            int row = vertex / maxCell;
            int cell = vertex % maxCell;
            switch (direction)
            {
                case EDirection.North: row--; break;
                case EDirection.East: cell++; break;
                case EDirection.South: row++; break;
                default: cell--; break;
            }
            return row < 0 || row >= maxRow || cell < 0 || cell >= maxCell ? -1 : row * maxCell + cell;
        }
    }
}
