/// <summary>
/// Starts a level of one game: loads the game's scene, or reloads the level when it is already open.
/// </summary>
public interface ILevelManager
{
    void playGame(int section, int level);
}
