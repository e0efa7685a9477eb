namespace NumberLink
{
    /// <summary>
    /// What the current press does: nothing, draw a line from a number, or delete a line by tap.
    /// </summary>
    public enum TouchMode
    {
        None,
        AddLine,
        DeleteLine
    }
}
