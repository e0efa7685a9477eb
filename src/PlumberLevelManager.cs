using UnityEngine.SceneManagement;

/// <summary>
/// Starts a level of Plumber: loads the level in the open game scene, or loads the scene, whose
/// LevelGenerator reads LevelManager's current level on start.
/// </summary>
public class PlumberLevelManager : ILevelManager
{
    private string gameName = "PlumberGame";

    public void playGame(int section, int level)
    {
        if (SceneManager.GetActiveScene().name == gameName)
        {
            Plumber.LevelGenerator.Instance.LoadLevel(section, level);
        }
        else
        {
            PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
        }
    }
}
