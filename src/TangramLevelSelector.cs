/*
 * Drives a level-editing screen that generates, loads, converts, selects, reorders and saves
 * chapters of tangram levels, shown in a looping vertical list. levels holds the levels in display
 * order. selectedIndex holds positions in that list, not the levels themselves, so reordering
 * keeps the selection on the same positions. After a change, totalCount is reset where the length
 * changed, and RefillCells redraws the cells. The static instance is set in Awake and cleared in
 * OnDestroy, so other scripts can reach the live selector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TangramLevelSelector : MonoBehaviour
{
    public TangramLevelGenerator levelGenerator;
    public LoopVerticalScrollRect ScrollList;
    public static TangramLevelSelector instance;

    public Text chapterCount;
    public Text pieceCount;
    public Text selectedCount;
    public Text toast;

    public List<LevelData> levels = new List<LevelData>();
    public List<int> selectedIndex = new List<int>();

    public Text oriIndexText;
    public Text newIndexText;

    public GameObject modifyPanel;
    public GameObject selectPanel;

    public int modifyIndex;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        refreshSelectedCount();
    }

    public void refreshSelectedCount()
    {
        selectedCount.text = string.Empty + selectedIndex.Count;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        instance = null;
    }

    public void init()
    {

    }

    public void clear()
    {
        levels.Clear();
        selectedIndex.Clear();
        ScrollList.totalCount = levels.Count;
        ScrollList.RefillCells();
        refreshSelectedCount();
    }

    /// <summary>
    /// Appends the generator's 200 new levels to those already listed. The piece count comes from
    /// the text field and must parse as an integer.
    /// </summary>
    public void generateNewData()
    {
        int pCount = int.Parse(pieceCount.text);

        TangramChapterData chapterData = levelGenerator.generate(pCount);

        levels.AddRange(chapterData.getLevels());


        ScrollList.totalCount = levels.Count;
        ScrollList.RefillCells();

        refreshSelectedCount();
    }

    public void selectFront50()
    {
        selectedIndex.Clear();

        // Selects the first 50 positions, or all of them when fewer are listed. save accepts only
        // exactly 50 or 100.
        int count = levels.Count >= 50 ? 50 : levels.Count;
        for (int i = 0; i < count; i++)
        {
            selectedIndex.Add(i);
        }
        ScrollList.RefillCells();
        refreshSelectedCount();
    }

    public void selectFront100()
    {
        selectedIndex.Clear();

        int count = levels.Count >= 100 ? 100 : levels.Count;
        for (int i = 0; i < count; i++)
        {
            selectedIndex.Add(i);
        }
        ScrollList.RefillCells();
        refreshSelectedCount();
    }

    /// <summary>
    /// Replaces the whole list with the saved chapter and selects every level.
    /// </summary>
    public void loadData()
    {
        int chapter = int.Parse(chapterCount.text);

        TangramChapterData chapterData = TangramLevelManager.LoadChapterDataFromGenerator(chapter);

        if (chapterData != null)
        {
            levels.Clear();
            selectedIndex.Clear();
            levels.AddRange(chapterData.getLevels());
            ScrollList.totalCount = levels.Count;
            ScrollList.RefillCells();
            for (int i = 0; i < levels.Count; i++)
            {
                selectedIndex.Add(i);
            }

            ScrollList.totalCount = levels.Count;
            ScrollList.RefillCells();

            refreshSelectedCount();
        }
        else
        {
            showToast("本地没有该章节数据");
        }
    }

    /// <summary>
    /// Converts every level of the saved chapter in place and saves the chapter even when some
    /// levels fail. convertLevelData leaves a failed level as it was, and failed positions are only
    /// logged.
    /// </summary>
    public void convertLevelData()
    {
        List<int> failedLevels = new List<int>();
        int chapter = int.Parse(chapterCount.text);

        TangramChapterData chapterData = TangramLevelManager.LoadChapterDataFromGenerator(chapter);

        if (chapterData != null)
        {
            List<LevelData> levels = chapterData.getLevels();
            for (int i = 0; i < levels.Count; i++)
            {
                LogUtil.Log("++++++++++++++++++第几个关卡 " + i);
                LevelData levelData = levels[i];
                bool successful = TangramLevelGenerator.convertLevelData(levelData);
                // 计算失败的关卡
                if (!successful)
                {
                    failedLevels.Add(i);
                }
            }
            bool result = TangramLevelManager.saveChapterDataToGenerator(chapterData);
            if (result)
            {
                showToast("保存成功");
            }
            else
            {
                showToast("保存失败");
            }

            for (int i = 0; i < failedLevels.Count; i++)
            {
                LogUtil.Log("转换失败关卡:" + failedLevels[i]);
            }
        }
        else
        {
            showToast("本地没有该章节数据");
        }
    }

    public void showOnlySelected()
    {
        // Walking backwards keeps the indices not yet visited valid while levels are removed.
        // Afterwards every remaining level is selected under its new position.
        for (int i = levels.Count - 1; i >= 0; i--)
        {
            if (!selectedIndex.Contains(i))
            {
                levels.RemoveAt(i);
            }
        }
        selectedIndex.Clear();

        for (int i = 0; i < levels.Count; i++)
        {
            selectedIndex.Add(i);
        }

        ScrollList.totalCount = levels.Count;
        ScrollList.RefillCells();

        refreshSelectedCount();
    }

    /// <summary>
    /// Saves the selected levels in list order under the chapter number from the text field. Any
    /// selection count other than 50 or 100 is refused with a toast.
    /// </summary>
    public void save()
    {
        if (selectedIndex.Count != 50 && selectedIndex.Count != 100)
        {
            showToast("请选择50或者100个关卡");
            return;
        }
        int chapter = int.Parse(chapterCount.text);

        List<LevelData> saveLevelData = new List<LevelData>();
        for (int i = 0; i < levels.Count; i++)
        {
            if (selectedIndex.Contains(i))
            {
                saveLevelData.Add(levels[i]);
            }
        }

        TangramChapterData tangramChapterData = new TangramChapterData();

        tangramChapterData.setChapterIndex(chapter);
        tangramChapterData.setLevels(saveLevelData);

        bool result = TangramLevelManager.saveChapterDataToGenerator(tangramChapterData);
        if (result)
        {
            showToast("保存成功");
        }
        else
        {
            showToast("保存失败");
        }
    }

    public void showToast(string msg)
    {
        toast.text = msg;
        // Any earlier pending clear is dropped so each toast stays for its full 2 seconds.
        CancelInvoke("cancelToast");
        Invoke("cancelToast", 2f);
    }

    public void cancelToast()
    {
        toast.text = string.Empty;
    }

    public void exchange()
    {
        // The fields take 1-based positions.
        int oriIndex = int.Parse(oriIndexText.text) - 1;
        int newIndex = int.Parse(newIndexText.text) - 1;


        LevelData temp = levels[oriIndex];
        levels[oriIndex] = levels[newIndex];
        levels[newIndex] = temp;

        ScrollList.RefillCells();
    }

    public void insert()
    {
        int oriIndex = int.Parse(oriIndexText.text) - 1;
        int newIndex = int.Parse(newIndexText.text) - 1;

        // Moving a level earlier: removing first does not shift newIndex, which lies before it. A
        // B C D moving 4 to 2 gives A D B C.
        if (oriIndex > newIndex)
        {
            LevelData oriOne = levels[oriIndex];
            levels.RemoveAt(oriIndex);
            levels.Insert(newIndex, oriOne);
        }
        else if (oriIndex < newIndex)
        {
            // Inserting first keeps oriIndex valid for the removal. A B C D moving 1 to 3 gives B
            // C A D, so the level ends at newIndex.
            levels.Insert(newIndex + 1, levels[oriIndex]);
            levels.RemoveAt(oriIndex);
        }
       

        ScrollList.RefillCells();
    }

    /// <summary>
    /// Remembers which position modifyComplete will overwrite, then swaps the select panel for the
    /// edit panel.
    /// </summary>
    public void modifyItem(int index)
    {
        modifyIndex = index;
        selectPanel.SetActive(false);
        modifyPanel.SetActive(true);
    }

    public void modifyComplete(LevelData levelData)
    {
        modifyPanel.SetActive(false);
        selectPanel.SetActive(true);
        // Writes into the position stored by modifyItem.
        levels[modifyIndex] = levelData;
        ScrollList.RefillCells();

    }
    public void modifyBack()
    {
        modifyPanel.SetActive(false);
        selectPanel.SetActive(true);
    }
}
