using System.Collections.Generic;

namespace Plumber
{
    /// <summary>
    /// Shape, role and rotation of one pipe. PipeNumber holds the openings at front 0 as bits
    /// (North 1, East 2, South 4, West 8), so a North-South straight is 5; front n is that shape
    /// turned n quarter turns clockwise.
    /// </summary>
    public class BasePipe
    {
        public int PipeNumber { get; private set; }

        public EPipeType ePipeType { get; private set; }

        public int CurrentFront { get; set; }

        /// <summary>
        /// The front of the solved level.
        /// </summary>
        public int TargetFront { get; set; }

        /// <summary>
        /// The front the pipe was made with, where a reset turns it back to.
        /// </summary>
        public int StartFront { get; private set; }

        public BasePipe(int pipeNumber, int front, EPipeType ePipeType)
        {
            PipeNumber = pipeNumber;
            CurrentFront = TargetFront = StartFront = front;
            this.ePipeType = ePipeType;
        }

        /// <summary>
        /// Distinct fronts: 2 for a straight, 1 for a cross, 4 for the others.
        /// </summary>
        public int FrontCount
        {
            get
            {
                int count = 1;
                while (Turn(PipeNumber, count) != PipeNumber)
                {
                    count++;
                }
                return count;
            }
        }

        public void SetPipeType(EPipeType type)
        {
            ePipeType = type;
        }

        public bool IsSource()
        {
            return ePipeType == EPipeType.First;
        }

        public bool IsDestination()
        {
            return ePipeType == EPipeType.Last;
        }

        public bool IsSourceOrDestination()
        {
            return IsSource() || IsDestination();
        }

        public bool IsNormal()
        {
            return ePipeType == EPipeType.Normal;
        }

        /// <summary>
        /// True when the openings are those of the solved level.
        /// </summary>
        public bool IsFinished()
        {
            return Turn(PipeNumber, CurrentFront) == Turn(PipeNumber, TargetFront);
        }

        public List<EDirection> GetCurrentFrontConnectDirections()
        {
            List<EDirection> directions = new List<EDirection>();
            int openings = Turn(PipeNumber, CurrentFront);
            for (int d = 0; d < 4; d++)
            {
                if ((openings & (1 << d)) != 0)
                {
                    directions.Add((EDirection)d);
                }
            }
            return directions;
        }

        /// <summary>
        /// The front whose openings are exactly these directions, or -1.
        /// </summary>
        public int GetFront(List<EDirection> directions)
        {
            int openings = ToPipeNumber(directions);
            for (int front = 0; front < FrontCount; front++)
            {
                if (Turn(PipeNumber, front) == openings)
                {
                    return front;
                }
            }
            return -1;
        }

        /// <summary>
        /// Z rotation of the pipe's drawing at a front (clockwise turns are negative in the UI).
        /// </summary>
        public float GetEulerZ(int front)
        {
            return -90f * front;
        }

        public static int ToPipeNumber(List<EDirection> directions)
        {
            int openings = 0;
            foreach (EDirection d in directions)
            {
                openings |= 1 << (int)d;
            }
            return openings;
        }

        /// <summary>
        /// Openings turned a number of quarter turns clockwise.
        /// </summary>
        private static int Turn(int openings, int turns)
        {
            int result = 0;
            for (int d = 0; d < 4; d++)
            {
                if ((openings & (1 << d)) != 0)
                {
                    result |= 1 << ((d + turns) % 4);
                }
            }
            return result;
        }
    }
}
