using System.Collections.Generic;

namespace Plumber
{
    /// <summary>
    /// One level: its grid size, its pipes, and the cells of its sources and destinations.
    /// </summary>
    public class Ls_Pipe
    {
        public int Id { get; set; }

        public int MaxRow { get; set; }

        public int MaxCell { get; set; }

        public List<Ls_Point> Pipes { get; set; } = new List<Ls_Point>();

        public List<int> Sources { get; set; } = new List<int>();

        public List<int> Destinations { get; set; } = new List<int>();

        public Ls_Pipe(int maxRow, int maxCell)
        {
            MaxRow = maxRow;
            MaxCell = maxCell;
        }

        /// <summary>
        /// A grid, pipes, and at least one source and one destination.
        /// </summary>
        public bool IsValid()
        {
            return MaxRow > 0 && MaxCell > 0 && Pipes.Count > 0 && Sources.Count > 0 && Destinations.Count > 0;
        }

        public bool IsEmpty()
        {
            return Pipes.Count == 0;
        }

        public void Clear()
        {
            Pipes.Clear();
            Sources.Clear();
            Destinations.Clear();
        }

        public object Clone()
        {
            return JsonHelper.DeserializeObject<Ls_Pipe>(JsonHelper.SerializeObject(this));
        }

        public EPipeType GetPipeType(int vertex)
        {
            if (Sources.Contains(vertex))
            {
                return EPipeType.First;
            }
            return Destinations.Contains(vertex) ? EPipeType.Last : EPipeType.Normal;
        }
    }
}
