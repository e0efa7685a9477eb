namespace Kami
{
    /// <summary>
    /// A cell of the board: column x and row y. Two points with the same x and y are equal, so a
    /// list of points can be searched for a tapped cell.
    /// </summary>
    public class Point
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object obj)
        {
            Point other = obj as Point;
            return other != null && other.x == x && other.y == y;
        }

        public override int GetHashCode()
        {
            return x * 31 + y;
        }
    }
}
