/*
 * Connects the editor UI to LevelGenerator. Four dropdowns set the grid size and the blank,
 * path-length and decoy counts, and button handlers forward generate, path, fill and shuffle to
 * it. SaveLevel turns the current board into level data and appends it through LevelDataHelper. It
 * keeps the last saved level so an immediate repeat save is refused, and PreviewLevel switches to
 * the preview scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace UnrollBall
{
    public class LevelGeneratorController : MonoBehaviour
    {
        public LevelGenerator levelGenerator;
        public Text toast;
        public Dropdown cellDropdown;
        public Dropdown blankDropdown;
        public Dropdown pathPointDropdown;
        public Dropdown distractionDropdown;

        private LevelDataHelper levelDataHelper;
        private UnrollBallLevel lastLevelData;

        // Use this for initialization
        void Start()
        {
            InitDropdown();
            levelDataHelper = GetComponent<LevelDataHelper>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        void InitDropdown()
        {
            // Option order matters because each handler adds a fixed offset to the selected index,
            // so these lists must start at 4x4, 2, 4 and 0 respectively.
            string[] cellOptions = new string[]
            {
                "4x4",
                "5x5",
                "6x6",
                "7x7",
                "8x8",
            };
            cellDropdown.ClearOptions();
            cellDropdown.AddOptions(new List<string>(cellOptions));
            // onValueChanged fires only on a change, so the generator keeps its own field values
            // until a different option is picked.
            cellDropdown.onValueChanged.AddListener(CellSizeChanged);

            List<string> blankOptions = new List<string>();
            // Blank counts run 2 to 20, matching the +2 offset in EmptyCellCountChanged.
            for (int i = 2; i < 21; ++i)
            {
                blankOptions.Add(i.ToString());
            }
            blankDropdown.ClearOptions();
            blankDropdown.AddOptions(blankOptions);
            blankDropdown.onValueChanged.AddListener(EmptyCellCountChanged);

            List<string> pathPointOptions = new List<string>();
            // Path lengths run 4 to 40, matching the +4 offset in PathPointCountChanged.
            for (int i = 4; i < 41; ++i)
            {
                pathPointOptions.Add(i.ToString());
            }
            pathPointDropdown.ClearOptions();
            pathPointDropdown.AddOptions(pathPointOptions);
            pathPointDropdown.onValueChanged.AddListener(PathPointCountChanged);

            List<string> distractOptions = new List<string>();
            // Decoy counts run 0 to 20, so the index is used as is.
            for (int i = 0; i < 21; ++i)
            {
                distractOptions.Add(i.ToString());
            }
            distractionDropdown.ClearOptions();
            distractionDropdown.AddOptions(distractOptions);
            distractionDropdown.onValueChanged.AddListener(DistractionCountChanged);
        }

        /// <summary>
        /// Index 0 means 4x4, so index 2 gives size 6.
        /// </summary>
        void CellSizeChanged(int value)
        {
            //使用size  = 4开始的
            levelGenerator.SetCellSize(value + 4);
        }

        void EmptyCellCountChanged(int value)
        {
            levelGenerator.emptyCellCount = value + 2;
        }

        void PathPointCountChanged(int value)
        {
            levelGenerator.pathPointCount = value + 4;
        }

        void DistractionCountChanged(int value)
        {
            levelGenerator.distractionCount = value;
        }

        public void GenerateLevel()
        {
            levelGenerator.GeneratePoint();
        }

        public void FindPath()
        {
            levelGenerator.FindPath();
        }

        public void FillEmptyCell()
        {
            levelGenerator.FillEmptyCell();
        }

        public void ShufflePointsOnPath()
        {
            levelGenerator.ShufflePointsOnPath();
        }

        public void SaveLevel()
        {
            UnrollBallLevel levelData;
            if (levelGenerator.GenerateLevelData(out levelData))
            {
                // Compared only with lastLevelData, the level saved just before this one.
                if (GameUtils.IsSameLevel(levelData, lastLevelData))
                {
                    ShowToast("关卡数据重复");
                    return;
                }
                levelDataHelper.AppendLevelData(levelData);
                // Remembered only after a successful append, so a refused save leaves the
                // comparison level unchanged.
                lastLevelData = levelData;
                ShowToast("保存成功");
            }
            else
            {
                ShowToast("无效关卡数据");
            }
        }

        public void PreviewLevel()
        {
            SceneManager.LoadScene("UnrollBallLevelPreview");
        }

        void ShowToast(string text, float duration = 1.0f)
        {
            toast.text = text;
            toast.gameObject.SetActive(true);
            CancelInvoke("HideToast");
            Invoke("HideToast", duration);
        }

        void HideToast()
        {
            toast.gameObject.SetActive(false);
        }
    }
}
