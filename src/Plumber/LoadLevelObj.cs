namespace Plumber
{
    /// <summary>
    /// Result of LevelGenerator.LoadLevel: the status and, on failure, the reason.
    /// </summary>
    public class LoadLevelObj
    {
        public ELevelStatu eElevelStatu;
        public string param;
    }
}
