namespace Plumber
{
    /// <summary>
    /// Step of the level editor: None on reset, Edit while drawing, Mixed once the drawing is checked
    /// and its fronts kept as the solution, Save while the level may be scrambled and saved.
    /// </summary>
    public enum EEditorState
    {
        None,
        Edit,
        Mixed,
        Save
    }
}
