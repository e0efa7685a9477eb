using System;
using UnityEngine;
using UnityEngine.UI;

namespace Plumber
{
    /// <summary>
    /// A pipe on the board (the pooled "Pipe" prefab): child 0 is its drawing, turned to the current
    /// front. A player's turn is refused while the pipe is locked (guide, hint, completed level).
    /// </summary>
    public class PipeComponent : MonoBehaviour
    {
        private EColor mEColor;
        private bool mCanClick = true;

        /// <summary>
        /// Called after each turn by the player (the guide follows it).
        /// </summary>
        public Action<PipeComponent> OnDoNextFrontCallback;

        public BasePipe BasePipe { get; private set; }

        /// <summary>
        /// The cell this pipe stands in.
        /// </summary>
        public int Vertex { get; set; }

        public EPipeType ePipeType
        {
            get { return BasePipe.ePipeType; }
        }

        public EmptyPipeComponent ParentEpc
        {
            get { return GetComponentInParent<EmptyPipeComponent>(); }
        }

        /// <summary>
        /// Colour of the water in the pipe, shown on its drawing.
        /// </summary>
        public EColor eColor
        {
            get { return mEColor; }
            set
            {
                mEColor = value;
                transform.GetChild(0).GetComponent<Image>().color = PipeColor.ToColor(value);
            }
        }

        /// <summary>
        /// Makes a pooled pipe this pipe: clickable, without water, at the pipe's current front.
        /// </summary>
        public void SetBasePipe(BasePipe basePipe)
        {
            BasePipe = basePipe;
            mCanClick = true;
            OnDoNextFrontCallback = null;
            eColor = EColor.White;
            SetFront(basePipe.CurrentFront);
        }

        /// <summary>
        /// Turns the pipe a quarter turn clockwise (a straight's two fronts alternate). A turn by the
        /// player tells the guide and checks the level.
        /// </summary>
        public void DoNextFront(bool byPlayer)
        {
            if (!mCanClick)
            {
                return;
            }
            SetFront((BasePipe.CurrentFront + 1) % BasePipe.FrontCount);
            if (byPlayer)
            {
                if (OnDoNextFrontCallback != null)
                {
                    OnDoNextFrontCallback(this);
                }
                LevelGenerator.Instance.GetLevelResultObj();
            }
        }

        public void SetFront(int front)
        {
            BasePipe.CurrentFront = front;
            transform.GetChild(0).localEulerAngles = new Vector3(0, 0, BasePipe.GetEulerZ(front));
        }

        public void ResetFront()
        {
            SetFront(BasePipe.StartFront);
        }

        public void SetFinishFront()
        {
            SetFront(BasePipe.TargetFront);
        }

        /// <summary>
        /// Turns the pipe a number of quarter turns, so the pipes of one cell turned alike stay
        /// aligned.
        /// </summary>
        public void RandomRotate(int turns)
        {
            SetFront((BasePipe.CurrentFront + turns) % BasePipe.FrontCount);
        }

        /// <summary>
        /// Locks or unlocks the pipe; withCell does the same to taps on its cell.
        /// </summary>
        public void SetCanClick(bool canClick, bool withCell)
        {
            mCanClick = canClick;
            if (withCell)
            {
                ParentEpc.GetComponent<PipePoint>().CanClicked = canClick;
            }
        }

        public bool GetCanClick()
        {
            return mCanClick;
        }

        /// <summary>
        /// Names the object after its cell and shape, for reading the hierarchy.
        /// </summary>
        public void SetTestName()
        {
            name = string.Format("Pipe_{0}_{1}", Vertex, BasePipe.PipeNumber);
        }
    }
}
