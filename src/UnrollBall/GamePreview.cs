/*
 * Browses, reorders and deletes the levels kept by a LevelDataHelper on the same GameObject and
 * shows the selected one in an UnrollBallGame. levelIndex is the shared cursor: buttons and
 * dropdowns change it and then call ChangeLevelData, which loads that level (or null when none
 * remain) and refreshes the label and dropdown. Deletion and reordering edit the helper's live
 * list and then save it to disk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace UnrollBall
{
    public class GamePreview : MonoBehaviour
    {
        public UnrollBallGame game;
        public Text textLevel;
        public Dropdown levelDropdown;//选中哪个关卡（select which level)
        public Dropdown levelOrderDropdown;
        public GameObject levelPanel;
        /// <summary>
        /// 0-based index of the shown level; displayed as levelIndex + 1.
        /// </summary>
        private int levelIndex;
        private LevelDataHelper levelDataHelper;
        private List<Dropdown.OptionData> levelOptions = new List<Dropdown.OptionData>();
        private void Start()
        {
            levelDataHelper = this.GetComponent<LevelDataHelper>();
            // Deferred so LevelDataHelper.Start, which loads the level list, has run first; Unity
            // sets no order between the Start calls of different components.
            Invoke("InitLevel", 0.1f);
            levelDropdown.onValueChanged.AddListener(OnLevelChanged);
        }
        private void OnLevelChanged(int value)
        {
            levelIndex = value;
            ChangeLevelData();
        }
        private void OnLevelOrderChanged(int value)
        {
            // Swaps the two levels rather than shifting the others; e.g. moving index 4 to 1
            // exchanges levels 5 and 2. The list is the helper's own, so the swap changes its data
            // directly.
            if (value == levelIndex) { return; }
            List<UnrollBallLevel> levelList = levelDataHelper.GetLevelList();
            UnrollBallLevel level = levelList[levelIndex];
            UnrollBallLevel other = levelList[value];
            levelList[value] = level;
            levelList[levelIndex] = other;
            levelIndex = value;
            ChangeLevelData();
            levelDataHelper.SaveLevelData();
        }
        private void InitLevel()
        {
            int count = levelDataHelper.GetLevelCount();
            if (count > 0)
            {
                // Opens on the newest level, the last in the list.
                levelIndex = count - 1;
                ChangeLevelData();
            }
            else
            {
                UpdateLevelText();
            }
        }
        //回到关卡生成场景
        public void Back()
        {
            SceneManager.LoadScene("UnrollBallLevelGenerator");
        }
        //上一关卡按钮
        public void PrevLevel()
        {
            if (levelIndex - 1 >= 0)
            {
                levelIndex -= 1;
                ChangeLevelData();
            }
        }
        //下一关卡按钮
        public void NextLevel()
        {
            if (levelIndex + 1 < levelDataHelper.GetLevelCount())
            {
                levelIndex += 1;
                ChangeLevelData();
            }
        }
        //展示关卡Hint
        public void LevelHints()
        {
            game.ShowLevelHint();
        }
        //重置关卡
        public void ResetLevel()
        {
            game.ClearHintItems();
            game.ResetLevel();
        }
        //删除关卡
        public void DeleteCurrentLevel()
        {
            int count = levelDataHelper.GetLevelCount();
            if (count <= 0) { return; }
            int nextIndex = levelIndex;
            int index = count - 1;
            // Deleting the last level steps back one; otherwise the index stays and then points at
            // the level that followed. Example: count 5 and index 4 give 3; a single level gives
            // 0, after which the empty list loads null.
            if (levelIndex == index)
            {
                if (index > 0)
                {
                    nextIndex = index - 1;
                }
                else
                {
                    nextIndex = 0;
                }
            }
            levelDataHelper.DeleteLevel(levelIndex);
            levelIndex = nextIndex;
            ChangeLevelData();
            levelDataHelper.SaveLevelData();
        }
        //打开调整关卡顺序的面板
        public void AdjustLevelOrder()
        {
            levelPanel.SetActive(true);
            // Both dropdowns share the levelOptions list, so they show the same entries.
            levelOrderDropdown.options = levelOptions;
            levelOrderDropdown.value = levelIndex;
            levelOrderDropdown.RefreshShownValue();
        }
        //切换关卡
        private void ChangeLevelData()
        {
            int count = levelDataHelper.GetLevelCount();
            if (count > 0)
            {
                UnrollBallLevel level = levelDataHelper.GetLevelData(levelIndex);
                game.SetLevelData(level);
            }
            else
            {
                game.SetLevelData(null);
            }
            UpdateLevelText();
        }
        private void UpdateLevelText()
        {
            int count = levelDataHelper.GetLevelCount();
            if (count > 0)
            {
                textLevel.text = string.Format("Level:{0}/{1}", levelIndex + 1, count);
                //生成关卡下拉选项
                if (levelOptions.Count != count)
                {
                    levelOptions.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        levelOptions.Add(new Dropdown.OptionData((i + 1).ToString()));
                    }
                    levelDropdown.options = levelOptions;
                }
                // Assigning a different value fires onValueChanged, which re-enters OnLevelChanged
                // with the same index; the second pass assigns an unchanged value and stops.
                levelDropdown.value = levelIndex;
                levelDropdown.RefreshShownValue();
            }
            else
            {
                textLevel.text = string.Format("Level:{0}/{1}", 0, 0);
                levelOptions.Clear();
                levelOrderDropdown.ClearOptions();
                levelDropdown.ClearOptions();
            }
        }
        //关闭panel
        public void CloseLevelPanel()
        {
            levelPanel.SetActive(false);
        }
        //调整关卡的顺序
        public void ReorderLevel()
        {
            // The order dropdown's value is the target index for the current level.
            OnLevelOrderChanged(levelOrderDropdown.value);
            CloseLevelPanel();
        }
        public void CheckLevelConnection()
        {
            game.CheckLevelConnection();
        }
    }
}
