/// <summary>
/// Starts a level of Plumber: loads its scene, whose LevelGenerator reads LevelManager's current
/// level on start.
/// </summary>
public class PlumberLevelManager : ILevelManager
{
    private string gameName = "PlumberGame";

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }
}
