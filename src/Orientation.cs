/// <summary>
/// The axis a sliding block moves along. Horizontal moves change the column (y), Vertical moves
/// change the row (x). Board writes Horizontal as "0" and Vertical as "1".
/// </summary>
public enum Orientation
{
    Horizontal,
    Vertical
}
