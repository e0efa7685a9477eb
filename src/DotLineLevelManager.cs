/// <summary>
/// Starts a level of DotLine by loading its scene. Each section (guide mode) may have one guide
/// level, recorded in GameData; it is forced until marked done.
/// </summary>
public class DotLineLevelManager : ILevelManager
{
    private string gameName = "DotLineGame";

    public DotLineLevelManager(GameType gameType)
    {
    }

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }

    public static bool IsGuideLevel()
    {
        return LevelManager.gameType == GameType.DOTLINE &&
               LevelManager.currentLevel == GameData.GetDotLineGuideLevel(LevelManager.currentSection);
    }

    public static bool IsForceGuideLevel()
    {
        return IsGuideLevel() && !GameData.IsDotLineGuideLevelDone(LevelManager.currentSection);
    }
}
