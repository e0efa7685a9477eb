namespace Blendoku
{
    /// <summary>
    /// ANSWER is a cell of the target grid, SELECT an option tile below it.
    /// </summary>
    public enum ItemType
    {
        ANSWER,
        SELECT
    }
}
