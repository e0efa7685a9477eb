/// <summary>
/// Starts a level of Kami: loads its scene, which reads LevelManager's current level on start.
/// </summary>
public class KamiLevelManager : ILevelManager
{
    private string gameName = "KamiGame";

    public KamiLevelManager(GameType gameType)
    {
    }

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }
}
