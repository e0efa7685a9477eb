/*
 * Drives the level preview scene. It reads levels from the NumberLinkLevelHelper on the same
 * GameObject, shows one at a time in NumberLinkGame, and keeps the level label and the two
 * dropdowns in step with currentLevel. Buttons step back and forward, reload, show hints, delete
 * the current level, or swap it with another level chosen in the settings panel; deleting and
 * swapping write the file through the helper. Every change to currentLevel passes through
 * UpdateLevel, the one path that loads the level and refreshes the text.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace NumberLink
{
    public class NumberLinkPreviewController : MonoBehaviour
    {
        public NumberLinkGame linkGame;

        public Text textLevel;
        public Text textToast;
        public Dropdown quickDropdown;
        public Dropdown orderDropdown;

        public GameObject settingPanel;

        private NumberLinkLevelHelper levelDataHelper;
        private int currentLevel;
        /// <summary>
        /// One option per level, labelled from 1. The list is shared with orderDropdown when the
        /// settings panel opens.
        /// </summary>
        private List<Dropdown.OptionData> levelList = new List<Dropdown.OptionData>();

        void Start()
        {
            levelDataHelper = GetComponent<NumberLinkLevelHelper>();
            // The delay lets the helper's Start load the file before the level count is read.
            Invoke("InitLevel", 0.1f);
            InitDropdown();
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void InitDropdown()
        {
            quickDropdown.onValueChanged.AddListener(QuickChangeLevel);
        }

        private void QuickChangeLevel(int value)
        {
            currentLevel = value;
            UpdateLevel();
        }

        private void InitLevel()
        {
            int _levelCount = levelDataHelper.GetLevelCount();
            // Opens on the newest level. With no levels this is -1, and UpdateLevel takes its
            // empty branch.
            currentLevel = _levelCount - 1;
            UpdateLevel();
        }

        private void UpdateLevelText()
        {
            int levelCount = levelDataHelper.GetLevelCount();
            if (levelCount > 0)
            {
                textLevel.text = string.Format("Level:{0}/{1}", currentLevel + 1, levelDataHelper.GetLevelCount());

                // Options are rebuilt only when the count has changed, for example after a delete,
                // so stepping between levels keeps the same option list.
                if (levelCount != levelList.Count)
                {
                    levelList.Clear();
                    for (int i = 0; i < levelCount; i++)
                    {
                        levelList.Add(new Dropdown.OptionData((i + 1).ToString()));
                    }
                    quickDropdown.options = levelList;
                }
                quickDropdown.value = currentLevel;
                quickDropdown.RefreshShownValue();
            }
            else
            {
                // With no levels the label reads Level:0/0 and both dropdowns are emptied.
                textLevel.text = string.Format("Level:{0}/{1}", 0, 0);
                quickDropdown.ClearOptions();
                orderDropdown.ClearOptions();
            }
        }

        private void UpdateLevel()
        {
            // Any earlier Success toast is hidden whenever the shown level changes or is reloaded.
            textToast.enabled = false;

            int levelCount = levelDataHelper.GetLevelCount();
            if (levelCount > 0)
            {
                NumberLink.NumberLinkLevel level = levelDataHelper.GetLevelData(currentLevel);
                linkGame.SetLevelData(level);
            }
            else
            {
                linkGame.SetLevelData(null);
            }
            UpdateLevelText();
        }

        public void PreviewLevel()
        {
            if (currentLevel <= 0)
            {
                return;
            }
            currentLevel--;
            UpdateLevel();
        }

        public void NextLevel()
        {
            // Stops on the last level: with 3 levels, currentLevel 2 gives 3 >= 3, and nothing
            // changes.
            if (currentLevel + 1 >= levelDataHelper.GetLevelCount())
            {
                return;
            }
            currentLevel++;
            UpdateLevel();
        }

        public void DeleteCurrentLevel()
        {
            int levelCount = levelDataHelper.GetLevelCount();
            if (levelCount > 0)
            {
                int index = currentLevel;
                int lastIndex = levelCount - 1;
                // The new position is chosen before deleting. Deleting index 4 of 5 levels moves
                // to index 3, while deleting index 2 stays at 2 and shows the level that followed.
                if (index >= lastIndex)
                {
                    index = lastIndex - 1;
                }
                levelDataHelper.DeleteLevel(currentLevel);
                currentLevel = index;
                UpdateLevel();
            }
        }

        public void ResetLevel()
        {
            UpdateLevel();
        }

        public void ShowLevelHint()
        {
            linkGame.ShowHint();
        }

        public void LevelOrderSetting()
        {
            settingPanel.SetActive(true);
            // Uses the same option list as quickDropdown and preselects the current level as the
            // swap target.
            orderDropdown.options = levelList;
            orderDropdown.value = currentLevel;
            orderDropdown.RefreshShownValue();
        }

        public void Back()
        {
            SceneManager.LoadScene("NumberLinkLevelGenerator");
        }

        public void OnGameSuccess()
        {
            textToast.text = "Success";
            textToast.enabled = true;

        }

        public void CloseSetting()
        {
            settingPanel.SetActive(false);
        }

        public void ChangeLevelOrder()
        {
            CloseSetting();
            LevelOrderChanged(orderDropdown.value);
        }

        private void LevelOrderChanged(int value)
        {
            // Choosing the current position, or any with no level left, does nothing, and no file is
            // written.
            if (currentLevel == value || currentLevel < 0)
            {
                return;
            }
            // The two entries are swapped in the helper's live list, not moved. With currentLevel
            // 2 and target 5, levels 2 and 5 trade places, the view follows to position 5, and
            // then the file is saved.
            List<NumberLink.NumberLinkLevel> levelList = levelDataHelper.GetLevelList();
            NumberLink.NumberLinkLevel temp = levelList[currentLevel];
            levelList[currentLevel] = levelList[value];
            levelList[value] = temp;

            currentLevel = value;
            UpdateLevel();
            levelDataHelper.SaveLevelData();
        }
    }

}
