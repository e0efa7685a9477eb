/*
 * Drives a level-preview screen. It tracks the index of the shown level, counts, reorders and
 * deletes levels through an ILevelDataHelper, and tells its owner which level to display by
 * raising levelDataChangeEvent. Every navigation path (arrow buttons, quick dropdown, delete and
 * reorder) sets currentLevel and then calls UpdateLevel. UpdateLevel hides the toast, raises the
 * event and refreshes the label and dropdown. levelDataHelper must be assigned before InitLevel
 * runs, 0.1 s after Start, which opens on the last level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 预览某个关卡，可以快速切换关卡。
/// </summary>
namespace Pelvavik
{
    public class BaseLevelPreviewController : MonoBehaviour
    {
		public Text textLevel;
        public Text textToast;
        private Coroutine hideToastCoroutine;
        public Dropdown quickDropdown;

        public GameObject levelOrderSettingPrefab;
        private GameObject settingPanel;
        private LevelOrderSetting levelOrderSetting;

		private int currentLevel;

		public System.Action backEvent;
		public System.Action levelHintEvent;
        public System.Action levelUndoEvent;
        public System.Action<int> levelDataChangeEvent;

        public ILevelDataHelper levelDataHelper;

        /// <summary>
        /// These options are rebuilt only when the level count changes. The order panel's dropdown
        /// is given this same list.
        /// </summary>
        List<Dropdown.OptionData> levelList = new List<Dropdown.OptionData>();
        protected virtual void Start()
        {
            // InitLevel is called by name 0.1 s later, not here, so setup done in other
            // components' Start is in place when the count is read.
            Invoke("InitLevel", 0.1f);
            InitDropdown();
        }
        void InitDropdown()
        {
            quickDropdown.onValueChanged.AddListener(QuickChangeLevel);
        }
        void QuickChangeLevel(int value)
        {
            // Setting quickDropdown.value in UpdateLevelText raises this callback with the value
            // already stored, and this check stops it from running UpdateLevel again.
            if (currentLevel == value)
            {
                return;
            }
            currentLevel = value;
            UpdateLevel();
        }


		void InitLevel()
		{
            int count = levelDataHelper.GetLevelCount();
			// With no levels this is -1, and UpdateLevel still passes it to levelDataChangeEvent.
			currentLevel = count - 1;
			UpdateLevel();
		}
		void UpdateLevelText()
		{
            int count = levelDataHelper.GetLevelCount();
            if (count > 0)
            {
                textLevel.text = string.Format("Level:{0}/{1}", currentLevel + 1, levelDataHelper.GetLevelCount());

                // For example, a delete that drops 5 levels to 4 rebuilds the options as "1" to
                // "4".
                if (count != levelList.Count)
                {
                    levelList.Clear();
                    for(int i = 0; i < count; i++)
                    {
                        levelList.Add(new Dropdown.OptionData((i +1).ToString()));
                    }
                    quickDropdown.options = levelList;
                }
                // The value is set after the options, so the index exists in the list.
                quickDropdown.value = currentLevel;
                quickDropdown.RefreshShownValue();
            }
            else
            {
                textLevel.text = string.Format("Level:{0}/{1}", 0, 0);
                quickDropdown.ClearOptions();
                // levelOrderSetting stays null until the order panel has been opened once.
                if(levelOrderSetting != null)
                {
                    levelOrderSetting.orderDropdown.ClearOptions();
                }
            }
		}
		void UpdateLevel()
		{
            textToast.enabled = false;
            SetLevelData(currentLevel);
			UpdateLevelText();
		}

		/// <summary>
		/// This is the back level button
		/// </summary>
		public void PreviewLevel()
		{
			if(currentLevel <= 0)
            {
				return;
			}
			currentLevel--;
			UpdateLevel();
		}
		/// <summary>
		/// This is the next level button
		/// </summary>
		public void NextLevel()
		{
            // Navigation stops at index count-1 here and at index 0 in PreviewLevel.
            if (currentLevel + 1 >= levelDataHelper.GetLevelCount())
            {
                return;
            }
			currentLevel++;
			UpdateLevel();
		}

        public void DeleteCurrentLevel()
        {
            var levelCount = levelDataHelper.GetLevelCount();
            if (levelCount > 0)
            {
                // 更新当前等级，删除后
                int targetLevel = currentLevel;
                int maxLevel = (levelCount - 1);
                // 如果当前等级为最大等级，那么更新当前等级为倒数第二
                if (targetLevel >= maxLevel)
                {
                    targetLevel = maxLevel - 1;
                }
                // The old currentLevel is deleted before the index is reassigned.
                levelDataHelper.DeleteLevel(currentLevel);
                currentLevel = targetLevel;
                UpdateLevel();

            }
        }

		public void ResetLevel()
		{
			UpdateLevel();
		}

        public void ShowLevelHint()
        {
            if(levelHintEvent != null)
            {
                levelHintEvent();
            }
        }
        public void LevelOrderSetting()
        {
            ShowLevelOrderSetting();
            // The order dropdown opens on the current level, and the user picks the index to swap
            // it with.
            levelOrderSetting.orderDropdown.options = levelList;
            levelOrderSetting.orderDropdown.value = currentLevel;
            levelOrderSetting.orderDropdown.RefreshShownValue();
        }


		public void Back()
		{
            if (backEvent != null)
            {
                backEvent();
            }
		}

		public void LevelUndo()
		{
			if (levelUndoEvent != null)
			{
				levelUndoEvent();
			}
		}

        public void ShowToast(string text)
        {
            textToast.text = text;
            textToast.enabled = true;
            if (hideToastCoroutine != null)
            {
                // Stopping the earlier timer gives each new toast the full 1.5 s.
                StopCoroutine(hideToastCoroutine);
            }
            hideToastCoroutine = StartCoroutine(HideToastConrotinue(1.5f));
        }

		#region settingPanel

        void HideToast()
        {
            textToast.enabled = false;
        }
        IEnumerator HideToastConrotinue(float delay = 1.5f)
        {
            yield return new WaitForSeconds(delay);
            HideToast();
        }

		void CloseSetting()
		{
            settingPanel.SetActive(false);
		}

        void ChangeLevelOrder()
        {
            CloseSetting();
            LevelOrderChanged(levelOrderSetting.orderDropdown.value);
        }

        void LevelOrderChanged(int value)
        {
            if (currentLevel == value)
            {
                return;
            }
            // The helper swaps the two entries, and the view follows the level. For example,
            // current 1 with pick 4 swaps them, and the level is then shown at index 4.
            levelDataHelper.ChangeLevelOrder(currentLevel, value);
            currentLevel = value;
            UpdateLevel();
        }

        void SetLevelData(int index)
        {
            if(levelDataChangeEvent != null)
            {
                levelDataChangeEvent(index);
            }
        }

        void ShowLevelOrderSetting()
        {
            if(settingPanel == null)
            {
                // The panel is created once, so its handlers are attached only once and never
                // stack.
                settingPanel = Instantiate(levelOrderSettingPrefab);
                levelOrderSetting = settingPanel.GetComponent<LevelOrderSetting>();
                levelOrderSetting.onCancelEvent += CloseSetting;
                levelOrderSetting.onPositiveEvent += ChangeLevelOrder;
            }
            settingPanel.SetActive(true);
        }

		#endregion
    }
}
