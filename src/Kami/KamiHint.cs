namespace Kami
{
    /// <summary>
    /// A move in packed form: ci is the index in the level's color list (holder color first), pi
    /// the cell index (BaseKamiGame.PointToIndex).
    /// </summary>
    public class KamiHint
    {
        public int ci;
        public int pi;
    }
}
