/// <summary>
/// Starts a Blendoku level. If the Blendoku scene is already active, the level is loaded directly;
/// otherwise the call only begins loading that scene asynchronously.
/// </summary>
public class BlendokuLevelManager : ILevelManager
{
    private string gameName = "BlendokuGame";

    public BlendokuLevelManager()
    {
    }

    public void playGame(int section, int level)
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == gameName)
        {
            BlendokuController.Instance.LoadLevel(section, level, true);
        }
        else
        {
            PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
        }

    }
}
