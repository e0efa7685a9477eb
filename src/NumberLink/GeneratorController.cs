/*
 * Editor screen for the level generator: the dropdowns feed board size and point count to
 * LevelGenerator, the buttons trigger point generation, linking, saving and the preview scene, and
 * status text appears briefly as a toast. LevelGenerator reports through toastAction, which Start
 * subscribes to. SaveLevel appends the generator's validated level through NumberLinkLevelHelper
 * unless it matches the last level saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace NumberLink
{
    public class GeneratorController : MonoBehaviour
    {
        public LevelGenerator levelGenerator;

        public Dropdown cellDropdown;

        public Dropdown pointDropdown;

        public Text toastText;

        private NumberLinkLevelHelper levelDataHelper;

        private NumberLinkLevel levelData;

        void Start()
        {
            InitDropdown();

            levelGenerator.toastAction += ShowToast;

            levelDataHelper = this.GetComponent<NumberLinkLevelHelper>();
        }

        void Update()
        {

        }

        /// <summary>
        /// Cell options map index to size as index + 3, so index 0 is 3x3 and index 7 is 10x10; the
        /// initial selection is read back from the generator's cellSize.
        /// </summary>
        void InitDropdown()
        {
            string[] cellDropOptions = new string[] { "3x3", "4x4", "5x5", "6x6", "7x7", "8x8", "9x9", "10x10" };

            cellDropdown.ClearOptions();
            cellDropdown.AddOptions(new List<string>(cellDropOptions));

            cellDropdown.onValueChanged.AddListener(OnCellSizeChaned);
            cellDropdown.value = levelGenerator.cellSize - 3;
            cellDropdown.RefreshShownValue();

            // The first point option means no limit (count 0); every later option at index i
            // stands for count i + 1, so index 1 is 2 and index 19 is 20, and a stored pointCount
            // of 5 selects index 4.
            List<string> pointDropOptions = new List<string>();
            pointDropOptions.Add("不限");
            for (int i = 2;i < 21;i ++)
            {
                pointDropOptions.Add(i.ToString());
            }

            pointDropdown.ClearOptions();
            pointDropdown.AddOptions(pointDropOptions);
            pointDropdown.onValueChanged.AddListener(OnStartPointChaned);
            if(levelGenerator.pointCount > 0)
            {
                pointDropdown.value = levelGenerator.pointCount - 1;
            }
            pointDropdown.RefreshShownValue();
        }

        void OnCellSizeChaned(int value)
        {
            levelGenerator.SetCellSize(value + 3);
        }

        void OnStartPointChaned(int value)
        {
            if (value == 0)
            {
                levelGenerator.SetPointCount(0);
            } else
            {
                levelGenerator.SetPointCount(value + 1);
            }
            
        }

        public void GeneratePoint()
        {
            levelGenerator.GeneratePoint();
        }

        public void LinkNumber()
        {
            levelGenerator.LinkPointNumber();
        }

        public void SaveLevel()
        {
            NumberLinkLevel level = levelGenerator.GetLevelData();
            if(level != null)
            {
                // levelData starts null and IsSameLevel returns false for null, so the first valid
                // level is always appended.
                if(levelData.IsSameLevel(level))
                {
                    ShowToast("关卡数据相同");
                    return;
                }
                levelDataHelper.AppendLevelData(level);
                levelData = level;
                ShowToast("关卡保存成功");
            }
        }


        public void PreviewLevel()
        {
            SceneManager.LoadScene("NumberLinkLevelPreview");
        }

        void ShowToast(string text)
        {
            toastText.enabled = true;
            toastText.text = text;
            // Cancelling the pending hide first lets each new toast stay a full two seconds; both
            // calls name HideToast as a string, so renaming it needs these changed too.
            this.CancelInvoke("HideToast");
            this.Invoke("HideToast", 2);
        }

        void HideToast()
        {
            toastText.enabled = false;
        }
    }
}
