/// <summary>
/// Starts a level of Flow: loads its scene, which reads LevelManager's current level on start.
/// </summary>
public class FlowLevelManager : ILevelManager
{
    private string gameName = "FlowGame";

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }
}
