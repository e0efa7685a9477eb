/// <summary>
/// Starts a level of Escape: loads its scene, which reads LevelManager's current level on start.
/// </summary>
public class UmLevelManager : ILevelManager
{
    private string gameName = "EscapeGame";

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }
}
