/// <summary>
/// The level list a level tool edits: count, delete, and move a level to another place.
/// </summary>
public interface ILevelDataHelper
{
    int GetLevelCount();
    void DeleteLevel(int index);
    void ChangeLevelOrder(int currentIndex, int newIndex);
}
