using System.Collections.Generic;
using System.Linq;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

namespace Kami
{
    /// <summary>
    /// The board of the Kami scene: it plays LevelManager's current level. Its palette holds one
    /// button per color of the level's color array, and a tap on one picks the color the next board
    /// tap spreads. A board whose cells, holders aside, share one color completes the level. The
    /// HUD's hint plays the next step of the level's solution, reset restores the level's colors and
    /// undo takes the last step back.
    /// </summary>
    public class KamiGame : BaseKamiGame
    {
        public Transform colorPanel;
        public GameObject colorButtonPrefab;

        private KamiLevel level;
        private bool isComplete;

        private void Awake()
        {
            HUIEventHelper.AddHintListener(LevelHint);
            HUIEventHelper.AddResetListener(ResetLevel);
            HUIEventHelper.AddUndoListener(UndoStep);
        }

        private void OnDestroy()
        {
            HUIEventHelper.RemoveHintListener(LevelHint);
            HUIEventHelper.RemoveResetListener(ResetLevel);
            HUIEventHelper.RemoveUndoListener(UndoStep);
        }

        protected override void Start()
        {
            base.Start();
            // The level played from Home: its section holds one packed level (KamiLevelZip JSON) per line.
            string levelJson = GameConfig.GetSectionStr(GameType.KAMI, LevelManager.currentSection).Split('\n')[LevelManager.currentLevel];
            level = GameUtils.DecompressKamiLevel(JsonUtility.FromJson<KamiLevelZip>(levelJson), this);
            SetItemColors(level.itemColors);

            Color[] colors = kamiConfigs.colorArrays[level.colorArrayIndex].GetAsArray();
            foreach (Color color in colors)
            {
                GameObject button = Instantiate(colorButtonPrefab, colorPanel);
                button.GetComponent<Image>().color = color;
                button.GetComponent<Button>().onClick.AddListener(() => CurrentColor = color);
            }
            CurrentColor = colors[0];
            HUIEventHelper.ShowGameUndoButton();
            OnUserStepChanged(0);
        }

        protected override bool CanPlay()
        {
            return !isComplete;
        }

        protected override void OnKamiItemColorAnimDone()
        {
            List<Color> colors = GetItemColors().FindAll(c => c != kamiConfigs.holderColor);
            if (colors.TrueForAll(c => c == colors[0]))
            {
                isComplete = true;
                HUIEventHelper.DisableGameViewButtons();
                LevelManager.levelComplete();
            }
        }

        protected override void OnUserStepChanged(int stepCount)
        {
            Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Set_UndoButtonInteractable, new stUIEventParams { bool_param1 = stepCount > 0 });
        }

        /// <summary>
        /// The next step of the solution after the player's steps; when the board they made is not
        /// the solution's, its first step from the level's start.
        /// </summary>
        private void LevelHint(HUIEvent ev)
        {
            List<KamiUserStep> steps = PlayerSteps();
            List<Color> board = GetItemColors();
            bool onSolution = steps.Count < level.userSteps.Count;
            if (onSolution)
            {
                // On the solution when the board is the one its first as many steps make, whichever cells were tapped.
                PlaySteps(level.userSteps.GetRange(0, steps.Count));
                onSolution = GetItemColors().SequenceEqual(board);
            }
            PlaySteps(level.userSteps.GetRange(0, onSolution ? steps.Count + 1 : 1));
        }

        private void ResetLevel(HUIEvent ev)
        {
            PlaySteps(new List<KamiUserStep>());
        }

        private void UndoStep(HUIEvent ev)
        {
            if (!HasUserStep()) return;
            List<KamiUserStep> steps = PlayerSteps();
            PlaySteps(steps.GetRange(0, steps.Count - 1));
        }

        /// <summary>The player's steps, first one first.</summary>
        private List<KamiUserStep> PlayerSteps()
        {
            List<KamiUserStep> steps = new List<KamiUserStep>(userSteps);
            steps.Reverse();
            return steps;
        }

        /// <summary>
        /// The level's colors, then the given steps applied at once and recorded as the player's.
        /// </summary>
        private void PlaySteps(List<KamiUserStep> steps)
        {
            ResetAllData();
            SetItemColors(level.itemColors);
            foreach (KamiUserStep step in steps)
            {
                foreach (KamiItem item in FindItemBySameColor(PointToItem(step.point)))
                {
                    item.SetSpriteColor(step.color);
                }
                userSteps.Push(step);
            }
            OnUserStepChanged(userSteps.Count);
            if (steps.Count > 0)
            {
                OnKamiItemColorAnimDone();
            }
        }
    }
}
