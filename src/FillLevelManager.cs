/// <summary>
/// Starts a level of Fill: loads its scene, which reads LevelManager's current level on start.
/// </summary>
public class FillLevelManager : ILevelManager
{
    private string gameName = "FillGame";

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }
}
