/// <summary>
/// Starts a level of Sudoku: loads its scene, which reads LevelManager's current level on start.
/// </summary>
public class SudokuLevelManager : ILevelManager
{
    private string gameName = "SudokuGame";

    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync(gameName, true, null);
    }
}
