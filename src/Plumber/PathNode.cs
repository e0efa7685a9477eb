namespace Plumber
{
    /// <summary>
    /// A source or destination placed in the editor: its cell, colour and role.
    /// </summary>
    public class PathNode
    {
        public EColor eColor;
        public int Value;
        public EPipeType ePipeType;

        public PathNode(EColor eColor, int value, EPipeType ePipeType)
        {
            this.eColor = eColor;
            Value = value;
            this.ePipeType = ePipeType;
        }
    }
}
