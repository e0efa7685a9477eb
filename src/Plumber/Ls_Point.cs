namespace Plumber
{
    /// <summary>
    /// One pipe of a level: its cell, shape (BasePipe.PipeNumber), fronts and colour.
    /// </summary>
    public class Ls_Point
    {
        public int Value { get; set; }

        public int PipeNumber { get; set; }

        public int CurrentFront { get; set; }

        public int TargetFront { get; set; }

        public EColor eColor { get; set; }

        private Ls_Point()
        {
        }

        public Ls_Point(BasePipe basePipe, EColor eColor, int vertex)
        {
            Value = vertex;
            PipeNumber = basePipe.PipeNumber;
            CurrentFront = basePipe.CurrentFront;
            TargetFront = basePipe.TargetFront;
            this.eColor = eColor;
        }
    }
}
