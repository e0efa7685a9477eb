using System.Collections.Generic;

namespace Plumber
{
    /// <summary>
    /// A grid cell and its neighbour cells by direction, in the order West, East, North, South.
    /// </summary>
    public class Position
    {
        public int Vertex;
        public Dictionary<EDirection, int> diretion2v = new Dictionary<EDirection, int>();

        public Position(int vertex)
        {
            Vertex = vertex;
        }

        public void AddValue(EDirection direction, int vertex)
        {
            diretion2v[direction] = vertex;
        }
    }
}
