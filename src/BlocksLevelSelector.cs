/*
 * Manages the working list of generated or loaded levels shown in a LoopVerticalScrollRect. levels
 * holds the data, and selectedIndex holds positions in levels rather than the levels themselves.
 * Each change to the list is followed by updating ScrollList.totalCount and/or calling
 * RefillCells(0) so the rows redraw, and by refreshSelectedCount. Chapters are loaded and saved
 * through BlocksLevelManager using the number typed in chapterCount, and showModifyPanel and
 * showListPanel switch between this list and the BlocksLevelModify editor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BlocksLevelSelector : MonoBehaviour {
    public BlocksLevelGenerator levelGenerator;
    public List<BlocksLevelData> levels = new List<BlocksLevelData>();  
    public LoopVerticalScrollRect ScrollList;
    public static BlocksLevelSelector instance;
    /// <summary>
    /// Zero-based positions in levels; rows add and remove their own index here.
    /// </summary>
    public List<int> selectedIndex = new List<int>();
    public GameObject panelSelector;
    public GameObject panelModify;
    public Text chapterCount;
    public Text pieceCount;
    public Text selectedCount;
    public Text toast;
    public Text oriIndexText;
    public Text newIndexText;
    public Text shapeIndex;
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        refreshSelectedCount();
	}

    public void refreshSelectedCount()
    {
        selectedCount.text = "" + selectedIndex.Count;
    }
	
	// Update is called once per frame
	void Update () {
	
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
        ScrollList.RefillCells(0);
        this.refreshSelectedCount();
    }

    public void generateNewData()
    {
        // int.Parse throws on non-numeric text, so nothing is generated in that case.
        int pieceCount = int.Parse(this.pieceCount.text);
        // -1 stands for no shape index and is kept when the field is blank or does not parse.
        int shapeIndex = -1;
        if (this.shapeIndex.text != string.Empty)
        {
            try
            {
                shapeIndex = int.Parse(this.shapeIndex.text);
            }catch (System.Exception)
            {
                
            }
        }
        
        List<BlocksLevelData> levels = levelGenerator.generate(pieceCount, shapeIndex);
        // New levels are appended after those already listed, not replacing them.
        this.levels.AddRange(levels);
        this.ScrollList.totalCount = this.levels.Count;
        this.ScrollList.RefillCells(0);
        this.refreshSelectedCount();

    }


    public void selectFront50()
    {
        selectedIndex.Clear();
        // Takes the first 50, or all of them when fewer exist; earlier selections are cleared
        // first.
        int count = levels.Count >= 50 ? 50 : levels.Count;
        for (int i = 0; i < count; i++)
        {
            selectedIndex.Add(i);
        }
        ScrollList.RefillCells(0);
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
        ScrollList.RefillCells(0);
        refreshSelectedCount();
    }


    public void loadData()
    {
        int chapterCount = int.Parse(this.chapterCount.text);
        BlocksChapterData data = BlocksLevelManager.LoadChapterDataFromGenerator(chapterCount);
        if (data != null)
        {
            levels.Clear();
            selectedIndex.Clear();
            // A successful load replaces the list and selects every level.
            levels.AddRange(data.getLevels());
            ScrollList.totalCount = levels.Count;
            ScrollList.RefillCells(0);

            for (int i = 0; i < levels.Count; i++)
            {
                selectedIndex.Add(i);
            }
            ScrollList.totalCount = levels.Count;
            ScrollList.RefillCells(0);
            refreshSelectedCount();
        }
        else
        {
            showToast("本地没有该章节数据");
        }

    }

    public void showOnlySelected()
    {
        // Walks backwards so each RemoveAt only shifts positions that have already been checked.
        for(int i = levels.Count - 1;i>=0;i--)
        {
            if(!selectedIndex.Contains(i))
            {
                levels.RemoveAt(i);
            }
        }
        // The kept levels now sit at 0 to Count - 1, so the old positions are discarded and every
        // remaining level is selected.
        selectedIndex.Clear();
        for(int i = 0;i<levels.Count;i++)
        {
            selectedIndex.Add(i);
        }
        ScrollList.totalCount = levels.Count;
        ScrollList.RefillCells(0);
        refreshSelectedCount();
    }


    public void save()
    {
        // A saved chapter must hold exactly 50 or 100 levels.
        if(selectedIndex.Count != 50 && selectedIndex.Count != 100)
        {
            showToast("请选择50或者100个关卡");
            return;
        }
        int chapterCount = int.Parse(this.chapterCount.text);
        List<BlocksLevelData> selectedLevels = new List<BlocksLevelData>();
        // Selected levels keep list order, not the order in which they were selected.
        for(int i = 0;i<levels.Count;i++)
        {
            if(selectedIndex.Contains(i))
            {
                selectedLevels.Add(levels[i]);
            }
        }
        BlocksChapterData data = new BlocksChapterData();
        data.setChapterIndex(chapterCount);
        data.setLevels(selectedLevels);

        bool ret = BlocksLevelManager.saveChapterDataToGenerator(data);

        if (ret)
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
        // Cancelling first lets a new message stay its full two seconds instead of being wiped by
        // the clear scheduled for an earlier one.
        this.CancelInvoke("cancelToast");
        this.Invoke("cancelToast", 2);
    }

    public void cancelToast()
    {
        toast.text = string.Empty;
    }

    public void showModifyPanel(int itemIndex)
    {
        panelSelector.SetActive(false);
        panelModify.SetActive(true);
        panelModify.GetComponent<BlocksLevelModify>().refresh(itemIndex);

    }


    public void showListPanel()
    {
        panelSelector.SetActive(true);
        panelModify.SetActive(false);
        // Redraws the rows so edits saved in the editor show in the previews.
        ScrollList.RefillCells(0);
    }


    public void exchange()
    {
        // The fields are 1-based, as shown on the rows; e.g. 3 and 7 swap levels[2] and levels[6].
        // selectedIndex is left as is, so selections stay on positions, not on the moved levels.
        int oriIndex = int.Parse(oriIndexText.text) - 1;
        int newIndex = int.Parse(newIndexText.text) - 1;
        BlocksLevelData temp = levels[oriIndex];
        levels[oriIndex] = levels[newIndex];
        levels[newIndex] = temp;
        ScrollList.RefillCells(0);
    }

    public void insert()
    {
        int oriIndex = int.Parse(oriIndexText.text) - 1;
        int newIndex = int.Parse(newIndexText.text) - 1;
        if(oriIndex > newIndex)
        {
            BlocksLevelData temp = levels[oriIndex];
            levels.RemoveAt(oriIndex);
            levels.Insert(newIndex, temp);
        }
        else if(oriIndex < newIndex)
        {
            // Inserting after newIndex first and then removing the original lands the level on
            // newIndex: A B C D E with 2 and 4 becomes A B C D B E, then A C D B E. Equal indices
            // change nothing.
            levels.Insert(newIndex + 1, levels[oriIndex]);
            levels.RemoveAt(oriIndex);
        }
        ScrollList.RefillCells(0);
    }
}
