using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// A line the editor draws for an edge between two cells.
    /// </summary>
    public class InnerConnector
    {
        public readonly int Source;
        public readonly int Destination;
        public readonly GameObject Line;

        public InnerConnector(int source, int destination, GameObject line)
        {
            Source = source;
            Destination = destination;
            Line = line;
        }
    }
}
