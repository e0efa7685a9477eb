/*
 * Runs one colour-arranging puzzle level on a grid: it reads the level's cells, builds a scaled
 * answer grid and a shuffled row of colour choices, and lets the player swap filled colours by
 * tapping or dragging. Loading goes from Start or a reset event through Load and delayLoad into
 * LoadLevel, which frees the old cells, parses the section text and calls Init to build every
 * cell. Clicks and drags funnel into onItemClick, which swaps colours (mirroring clones), consumes
 * any pending hint through doHint and then calls checkComplete. A timed guide for guide levels and
 * hint tips are layered on top, using shared flags that gate input.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Blendoku;
using Pelvavik;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class BlendokuController : MonoBehaviour
{
    /// <summary>
    /// Holds both answer-grid and choice controllers in creation order; the ItemType set on each
    /// tells them apart.
    /// </summary>
    private List<GameItemController> answerControlList = new List<GameItemController>();
    /// <summary>
    /// Side length of the square answer grid, taken from the level data before each Init.
    /// </summary>
    private int cellCount = 5;
    /// <summary>
    /// Every level of the current section, one per parsed text line; LoadLevel picks its level from
    /// here by position.
    /// </summary>
    private List<Blendoku.LevelData> levelDataList = new List<Blendoku.LevelData>();

    /// <summary>
    /// Level indices of hinted cells, kept as strings. These survive a reset, because Load(false)
    /// passes isClearTip false, so hinted cells are rebuilt already filled.
    /// </summary>
    private List<string> TipItemIndex = new List<string>();
    public GameObject answerArea;//答案区
    public GameObject selectArea;//选择区
    public GameObject itemPrefab;//小方格预制体

    public GameObject root;
    public Image cycleImage;
    /// <summary>
    /// The first item of a pending swap, set by a tap or by a held press; cleared after a swap, on
    /// release of the same item, or by the guide.
    /// </summary>
    GameItemController selectedItem;
    Blendoku.LevelData currentLevelData;

	/// <summary>
	/// Static handle to the live controller, set in Awake and nulled in OnDestroy.
	/// </summary>
	public static BlendokuController Instance;

	void Awake ()
	{
        Instance = this;
        HUIEventManager.Instance.AddUIEventListener (enUIEventID.UI_Game_Hint, onHint);
        HUIEventManager.Instance.AddUIEventListener (enUIEventID.UI_Game_Reset, onReset);
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, onSkipGuide);
	}
	
	/// <summary>
	/// The answer grid is built 0.7 s after this runs, through the delayed load, while the guide
	/// coroutine's own waits run several seconds first.
	/// </summary>
	void Start ()
	{
        Load(true);

        isGuide = LevelManager.isGuideLevel();

        if (isGuide) {
            StartCoroutine(ShowLevelGuide());
        }

        // These positions are captured before any tween moves the objects; showHintTip later puts
        // the hint panel back at its raised start from originHintPosition.
        originGuideDescPosition = GudieText.transform.position;

        originHintPosition = HintLayout.transform.position;
        // Parks the hint panel HintOffset + 0.1 above its layout position, so it starts out of
        // place until FlyHintTo slides it down.
        HintLayout.transform.position = new Vector3(originHintPosition.x, originHintPosition.y + HintOffset + 0.1f, originHintPosition.z);
    }

    /// <summary>
    /// A hint was requested with no usable selection, so the next click goes to doHint instead of
    /// selecting or swapping.
    /// </summary>
    private bool hasAwardHint = false;

    private bool isGuide = false;

    public Image maskImage;

    public Image realBgImage;

    public GameObject GuideLayout;

    public GameObject contentLayout;

    public GameObject HintLayout;

    public Text HintText;

    public Text GudieText;

    /// <summary>
    /// Set false during the guide intro, so onItemClick ignores every click until the guide cells
    /// are chosen.
    /// </summary>
    private bool isClickable = true;
    /// <summary>
    /// While true, clicks and drags are limited to the two guide cells, and hint and reset events
    /// are ignored.
    /// </summary>
    private bool isGuideShowing = false;
    public GameObject GuideHandPrefab;
    private Vector3 originHintPosition;

    /// <summary>
    /// The first load scales the background up and delays the grid by 0.7 s, so it appears near the
    /// end of the 0.8 s scale; a reset rebuilds at once and keeps hint records.
    /// </summary>
    void Load(bool isInit = false)
    {
        cycleImage.gameObject.SetActive(false);
        if (isInit) {
            realBgImage.transform.DOScale(Vector3.one * 6, 0.8f);
            Invoke("delayLoad", 0.7f);
        } else {
            delayLoad(false);
        }
    }

    /// <summary>
    /// Invoke by name reaches this parameterless overload, which clears hint records on first
    /// entry.
    /// </summary>
    void delayLoad() {
        contentLayout.SetActive(true);
        delayLoad(true);
    }

    void delayLoad(bool isClearTip) {
        contentLayout.SetActive(true);
        LoadLevel(LevelManager.currentSection, LevelManager.currentLevel, isClearTip);
    }

    void OnDestroy ()
	{
        Instance = null;
        HUIEventManager.Instance.RemoveUIEventListener (enUIEventID.UI_Game_Hint, onHint);
        HUIEventManager.Instance.RemoveUIEventListener (enUIEventID.UI_Game_Reset, onReset);
        HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, onSkipGuide);
        // Passes false, so items are not destroyed one by one here; only the lists and the
        // completion flag are reset.
        FreeData (false);
	}

    /// <summary>
    /// Once set, pointer presses and clicks are ignored until FreeData clears it on the next load.
    /// </summary>
    bool isGameComplete = false;
    void FreeData (bool isManualDestroy = true)
    {
		// A reload destroys the old answer and choice items before the lists are cleared, so Init
		// can fill the areas again.
		if (isManualDestroy) {
			foreach (GameItemController itemControl in answerControlList) {
				itemControl.Destroy ();
			}
		}
		isGameComplete = false;
		answerControlList.Clear ();
		levelDataList.Clear ();
    }

    public int getGameType() {
        if(currentLevelData == null) {
            return Blendoku.GameType.GAME_TYPE_DEFAULT;
        }
        return currentLevelData.getType();
    }

    /// <summary>
    /// Keeps a comma-joined list of level types whose guide popup has been shown, starting from "0"
    /// when nothing is stored. A type not found in it is appended and its guide is pushed 0.1 s
    /// later, so each type's popup shows once across sessions.
    /// </summary>
    void CheckGuideByType(int type) {
        string value = HPrefs.GetValue<string>("KEY_BLENDOKU_GUIDE_RECORD", "0");
        if (!value.Contains(type + string.Empty)) {
            value += "," + type;
            HPrefs.SetValue<string>("KEY_BLENDOKU_GUIDE_RECORD", value);
            Invoke("ShowGuide", 0.1f);
        }
    }

    void ShowGuide() {
        PelvavikContext context = new BlendokuGuideContext();
        ContextManager.Instance.Push(context);
    }
    
    /// <summary>
    /// levelId is a zero-based position within the section's parsed lines, not an id stored in the
    /// data.
    /// </summary>
    public void LoadLevel(int sectionId, int levelId, bool isClearTip = true)
    {
        if (isClearTip) {
            TipItemIndex.Clear();
        }
        // Clearing both lists before ReadLevelData matters, because ReadLevelData only appends.
        // Re-parsing also means edits Init makes to Level objects (filledColor, defaultShow) start
        // fresh on each load.
        FreeData ();
        ReadLevelData (sectionId, levelId);
        currentLevelData = levelDataList [levelId];
        cellCount = currentLevelData.getItemSize();
        Init ();

        CheckGuideByType(currentLevelData.getType());
    }

    void ReadLevelData (int sectionId, int levelId)
    {
        // Each non-empty line of the section text is one level; splitting on both CR and LF with
        // empty entries removed handles either line ending without producing blank levels.
        string[] levelDatas = Pelvavik.GameConfig.GetSectionStr (GameType.BLENDOKU, sectionId).Split (new char[]{ '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string levelData in levelDatas) {
            levelDataList.Add (Blendoku.LevelData.ParseData (levelData));
        }
    }

    /// <summary>
    /// Builds the answer grid from the level's cells and the choice area from the colours still to
    /// be placed. Cell size is the smallest of the answer-area fit and the choice-area fit, so both
    /// areas use one size. Every item gets a sequential id (answers first, then choices) and the
    /// same click and pointer listeners.
    /// </summary>
    void Init ()
    {


        int cellSize;
        // Integer division, so a 500-high answer area with cellCount 3 gives 166.
        cellSize = (int) answerArea.GetComponent<RectTransform> ().rect.height / cellCount;

        int parentHeight;
        parentHeight = (int) answerArea.GetComponent<RectTransform> ().rect.height;

        List<Level> levels = new List<Level> ();
        levels.AddRange(currentLevelData.getLevelList()); 

        // tempLevels becomes the list of colours offered as choices; colorLevel tracks colours
        // already offered.
        List<Level> tempLevels = new List<Level>();
        List<string> colorLevel = new List<string>();

        for (int i = 0; i < levels.Count; i++) {
            Level level = levels [i];
            // Pre-shown cells need no choice, except in unordered levels, where every cell is
            // cleared further down and must be filled.
            if(level.defaultShow && currentLevelData.getType() != Blendoku.GameType.GAME_TYPE_UNORDER) {
                continue;
            }

            if (TipItemIndex.Contains(level.index + string.Empty)) {
                continue;
            }

            // A colour already offered is skipped only when the cell has a cloneIndex other than
            // -1. A clone then shares its source's single choice, while cells with cloneIndex -1
            // always get their own.
            if(!colorLevel.Contains(level.color) || level.cloneIndex == -1) {
                tempLevels.Add(level);
                colorLevel.Add(level.color);
            }
        }

        // A random ordering of all answer cells, used below to hand out starting colours in chaos
        // levels.
        int[] randomIndex = GetRandomUnrepeatArray(0, levels.Count - 1, levels.Count);

        // Trap levels get two extra decoy choices, added after the answer grid is built.
        int selectNum = tempLevels.Count;
        if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_TRAP) {
            selectNum += 2;
        }
        int selectRow;
       
        // Choice rows by count: up to 5 is one row, 6 to 14 is two, more is three. For 9 choices
        // that gives 2 rows and colNum = ceil(9/2) = 5.
        if (selectNum <= 5) {
            selectRow = 1;
        } else if (selectNum <= 14) {
            selectRow = 2;
        } else {
            selectRow = 3;
        }

        int colNum = (int)Math.Ceiling(selectNum / (float)selectRow);
        RectTransform selectRectTransform = selectArea.GetComponent<RectTransform> ();

        int maxWidth;
        // Divides by at least 2, so even a single row of choices is no taller than half of the
        // area's height minus 40.
        maxWidth = (int) (selectRectTransform.rect.height - 40) / Math.Max(selectRow, 2);

        int maxHeight;
        maxHeight = (int) selectRectTransform.rect.width / colNum;

        maxWidth = Math.Min(maxWidth, maxHeight);
        // For example, an answer fit of 166, a height-based 130 and a width-based 120 give 120 for
        // every cell.
        cellSize = Math.Min(cellSize, maxWidth);


        int offsetX;
        // Centres the grid inside the answer area; offsetY is clamped at zero so the grid is never
        // shifted past the top when it is taller than the area.
        offsetX = ((int) answerArea.GetComponent<RectTransform> ().rect.width - cellSize * cellCount) / 2;

        int offsetY;
        offsetY =  ((int) answerArea.GetComponent<RectTransform> ().rect.height - cellSize * cellCount) / 2;
        offsetY = Math.Max(offsetY, 0);

        int id = 0;
        int index = 0;
        // 生成答案
        for (int i = 0; i < levels.Count; i++) {
            Level subLevel = levels[i];
            GameObject go = (GameObject)Instantiate (itemPrefab, answerArea.transform);
						go.transform.localScale = Vector3.one;
            // Row y is counted down from parentHeight. With parentHeight 500, cellSize 100 and
            // offsetY 0, row 0 sits at 450 and row 1 at 350; columns go x * 100 + 50 + offsetX.
            go.transform.localPosition = new Vector3 (subLevel.x * cellSize + cellSize / 2 + offsetX, parentHeight - (subLevel.y + 1) * cellSize + cellSize / 2 - offsetY, 0);
            go.name = "item" + (i + 1);
            go.GetComponent<RectTransform> ().sizeDelta = new Vector2 (cellSize, cellSize);

            GameItemController controller = go.GetComponent<GameItemController> ();
            // Answer ids run 1 to levels.Count; choice ids continue from there in the second loop.
            controller.setId (++id);
            controller.setCellSize (cellSize);
            // Pre-shown cells start filled with their own target colour.
            if(subLevel.defaultShow && currentLevelData.getType() != Blendoku.GameType.GAME_TYPE_UNORDER) {
                subLevel.filledColor = subLevel.color;
            }
            string promptColor = string.Empty;
            // In chaos levels the answer grid starts full and the choice area starts empty: shown
            // or hinted cells keep their own colour, and every other cell gets the target colour
            // of another hidden cell.
            if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_CHAOS)  {
                if(subLevel.defaultShow || TipItemIndex.Contains(subLevel.index + string.Empty)) {
                    subLevel.filledColor = subLevel.color;
                } else {
                    // Walks the permutation past cells that are already shown or hinted. Each
                    // hidden cell then takes a distinct hidden cell's target colour.
                    for(int j = index; j < randomIndex.Length; j++) {
                        if(levels[randomIndex[index]].defaultShow || TipItemIndex.Contains(levels[randomIndex[index]].index + string.Empty)) {
                            index++;
                            continue;
                        }
                        break;
                    }
                    // index never resets, so each pick from the permutation is used once.
                    subLevel.filledColor = levels[randomIndex[index]].color;
                    index++;
                }

                // Only chaos levels pass a starting colour to setImageColor; other levels pass an
                // empty string here.
                promptColor = subLevel.filledColor;
            } else if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_UNORDER) {
                // Unordered levels show no cell in advance, whatever the data says.
                subLevel.defaultShow = false;
            }

            // A hinted cell is rebuilt filled with its target and marked defaultShow.
            if(TipItemIndex.Contains(subLevel.index + string.Empty)) {
                subLevel.filledColor = subLevel.color;
                subLevel.defaultShow = true;
            }
            controller.setType(ItemType.ANSWER);
            controller.setColorItem (subLevel);
            controller.setOnclickListener (onItemClick);
            controller.setPointerDownListener(OnPointerDown);
            controller.setPointerUpListener (OnPointerUp);
            controller.setPointerEnterListener (OnPointerEnter);
            controller.setImageColor(promptColor, false);
            answerControlList.Add (controller);
        }

        // Trap decoys extend the colour path by one step past each end. The top one reflects
        // levels[0] away from the first cell sharing its row or column, so red 0.4 against 0.5
        // gives 0.3. The bottom one steps past the last cell the same way, so 0.5 then 0.6 gives
        // 0.7.
        if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_TRAP) {
            string topColor = string.Empty;
            string bottomColor = string.Empty;
            int size = levels.Count;
            for(int i = 1; i < size; i++) {
                Level level = levels[i];
                if(levels[0].x == level.x || levels[0].y == level.y) {
                    Color color1 = ColorUtil.HexToColor(levels[0].color);
                    Color color2 = ColorUtil.HexToColor(level.color);
                    float r = color2.r - color1.r;
                    float g = color2.g - color1.g;
                    float b = color2.b - color1.b;
                    // Subtracting the difference may leave the 0 to 1 range; CorrectColor is
                    // applied before the colour is turned into hex.
                    Color targetColor = new Color(color1.r - r, color1.g - g, color1.b - b);
                    targetColor = ColorUtil.CorrectColor(targetColor);
                    topColor = ColorUtil.ColorToHex(targetColor);
                    break;
                }
            }

            // Scans backwards from the cell before the last, so the nearest earlier cell in line
            // with the last one sets the step.
            for(int i = size - 2; i > 0; i--) {
                Level level = levels[i];
                if(levels[size - 1].x == level.x || levels[size - 1].y == level.y) {
                    Color color1 = ColorUtil.HexToColor(level.color);
                    Color color2 = ColorUtil.HexToColor(levels[size-1].color);
                    float r = color2.r - color1.r;
                    float g = color2.g - color1.g;
                    float b = color2.b - color1.b;
                    Color targetColor = new Color(color2.r + r, color2.g + g, color2.b + b);
                    targetColor = ColorUtil.CorrectColor(targetColor);
                    bottomColor = ColorUtil.ColorToHex(targetColor);
                    break;
                }
            }

            // Decoy levels only carry a colour and match no answer cell, so their choices can
            // never count as correct.
            Level data = new Level();
            data.color = topColor;
            data.defaultShow = false;
            tempLevels.Add(data);

            Level data2 = new Level();
            data2.color = bottomColor;
            data2.defaultShow = false;
            tempLevels.Add(data2);
        }

        // A new shuffle over the choices alone, decoys included, so the choice order differs from
        // the answer order.
        randomIndex = GetRandomUnrepeatArray(0, tempLevels.Count - 1, tempLevels.Count);

        int offsetSelectX;
        // Centres colNum columns horizontally; the added half cell puts the first cell's centre,
        // not its edge, at the offset.
        offsetSelectX = ((int) selectRectTransform.rect.width - cellSize * colNum) / 2 + cellSize /2;

        int offsetSelectY;
        // With a 300-high area, cellSize 100 and 2 rows: 150 - 50 - 50 = 50, so row 0 sits at 50
        // and row 1 at -50.
        offsetSelectY = (int) selectRectTransform.rect.height / 2 - ((int) selectRectTransform.rect.height - cellSize * selectRow) / 2 - cellSize /2;

        // 生成选项
        int selectIndex = 0;
        for (int i = 0; i < tempLevels.Count; ++i) {
            Level subLevel = tempLevels [randomIndex[i]];
            if (subLevel.defaultShow && currentLevelData.getType() != Blendoku.GameType.GAME_TYPE_UNORDER) {
                continue;
            }
            GameObject go = (GameObject)Instantiate (itemPrefab, selectArea.transform);
						go.transform.localScale = Vector3.one;
            // Fills row by row: with colNum 5, selectIndex 7 lands in column 2 of row 1, at y =
            // offsetSelectY - cellSize.
            go.transform.localPosition = new Vector3 ((selectIndex % colNum) * cellSize + offsetSelectX, (-selectIndex / colNum) * cellSize + offsetSelectY, 0);
            go.name = "item" + (selectIndex + 1);
            go.GetComponent<RectTransform> ().sizeDelta = new Vector2 (cellSize, cellSize);
            GameItemController controller = go.GetComponent<GameItemController> ();
            controller.setId (++id);
            controller.setCellSize (cellSize);
            // Choices get a fresh Level, so they carry no target colour of their own; only
            // filledColor is set.
            Level data = new Level();
            // In chaos levels the choices start empty, and colours only enter them by swapping
            // from the grid.
            if(currentLevelData.getType() != Blendoku.GameType.GAME_TYPE_CHAOS) {
                data.filledColor = subLevel.color;
            } 
            // A choice's index is its id plus 100; doHint records it and compares it with
            // cloneIndex like an answer index.
            data.index = controller.getId() + 100;
            controller.setType(ItemType.SELECT);
            controller.setColorItem (data);
            controller.setOnclickListener (onItemClick);
            controller.setPointerDownListener(OnPointerDown);
            controller.setPointerUpListener (OnPointerUp);
            controller.setPointerEnterListener (OnPointerEnter);
            controller.setImageColor(data.filledColor, false);
            controller.setSelectAreaBg();
            answerControlList.Add (controller);
            selectIndex++;
        }
        doAnimation();
        
    }

    
    /// <summary>
    /// downController is the item a held press started on; currentController is the last item the
    /// pointer entered, used to find a drag's drop target.
    /// </summary>
    private GameItemController downController;
    private GameItemController currentController;
    private bool isDownClick;

    public GameItemController getDownController() {
        return downController;
    }

    public void setDownController(GameItemController controller) {
        downController = controller;
    }

    public void setCurrentController(GameItemController controller) {
        currentController = controller;
    }

    /// <summary>
    /// Fixed items never start a press-and-hold drag.
    /// </summary>
    void OnPointerDown(GameItemController item) {
        if(isGameComplete) {
            return;
        }
        if (!item.isFixed()) {
            StartCoroutine(pointerDown(item));
        } 
    }

    /// <summary>
    /// A press becomes a drag start only if it is still held 0.12 s later. onItemClick clears
    /// isDownClick, so a quick tap that clicks within that time is handled as a plain tap.
    /// </summary>
    IEnumerator pointerDown(GameItemController item) {
        currentController = null;
        isDownClick = true;
        yield return new WaitForSeconds(0.12f);
        if (isDownClick && !item.getFilledColor().Equals(string.Empty)) {
            // During the guide only the guide's start cell can be picked up.
            if(!isGuideShowing || item.getId() == startGuideIndex) {
                downController = item;
				selectedItem = item;
                selectedItem.showCycle(cycleImage, false);
            }
        }
    }

    /// <summary>
    /// Releasing over a different item than the one pressed counts as a click on that item, which
    /// swaps it with the held selection. Releasing over the pressed item itself drops the
    /// selection.
    /// </summary>
    void OnPointerUp(GameItemController item) {
        if(currentController != null && currentController != item) {
            onItemClick(currentController);
            currentController = null;
        }

        if(selectedItem == item) {
            selectedItem = null;
        }
 
        // When the first block already fired, currentController is null here, so during the guide
        // a release after a drag started also clicks the pressed item.
        if(isGuideShowing) {
            if(currentController == null || (currentController.getId() != startGuideIndex && currentController.getId() != endGuideIndex)) {
                if(downController != null) {
                    onItemClick(item);
                }
            }
        } 
        
        downController = null;
    }

    void OnPointerEnter(GameItemController item) {
        if(item != null) {
            currentController = item;
        }
    }
   
    /// <summary>
    /// Handles a tap or a drop. The first tap on a filled item selects it; a second tap on a
    /// different item swaps their filled colours. Tapping the selected item again leaves the
    /// selection as it is.
    /// </summary>
    void onItemClick (GameItemController select)
    {
		if(!isClickable || isGameComplete) {
			return;
		}
 		
		// Stops a pending pointerDown coroutine from turning this press into a drag start.
		isDownClick = false;
		if(isGuideShowing && select.getId() != startGuideIndex && select.getId() != endGuideIndex) {
			return;
		}

        //不可交换
        if (select.isFixed ()) {
            select.doShakeAnimation();
            return;
        }

        // A pending hint takes this click, and it stays pending until doHint reports success.
        if(hasAwardHint) {
               hasAwardHint = !doHint(select);
				return;
        }

        //之前没有选中过小方格
        if (selectedItem == null) {
           
            if(!select.getFilledColor().Equals(string.Empty)) {
                selectedItem = select;
                selectedItem.showCycle(cycleImage, true);
            }
            return;
        }


        //交换颜色
        if (selectedItem.getId () != select.getId ()) {
            string tempColor = selectedItem.getFilledColor ();
						string tempColor2 = select.getFilledColor ();
            selectedItem.setImageColor (tempColor2,true);
            select.setImageColor (tempColor, true);

            // In clone levels every item whose cloneIndex names a swapped item takes that item's
            // new colour, so the linked cells always match after a swap.
            if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_CLONE) {
                foreach(GameItemController subItemController in answerControlList) {
                    if (selectedItem.getData().index == subItemController.getData().cloneIndex) {
                        subItemController.setImageColor(tempColor2, true);
                    }

                    if (select.getData().index == subItemController.getData().cloneIndex) {
                        subItemController.setImageColor(tempColor, true);
                    }
                }
            }
			selectedItem.showCycle(cycleImage, false);
            selectedItem = null;

            if(isGuideShowing) {
                HideGuide();
            }

            // Runs after every swap, so completion is noticed on the swap that solves the grid.
            checkComplete();
        }
    }

    /// <summary>
    /// Places one colour correctly and fixes it. For a choice item, its colour goes to the first
    /// unsolved item whose target it is. For an answer item, its own target colour is pulled from
    /// the first unsolved item showing it. Placed cells are recorded in TipItemIndex, and their
    /// clones in clone levels. Returns true when something was placed.
    /// </summary>
    bool doHint (GameItemController select)
    {
        bool isRightClick = false;
        string color = string.Empty;
        // A choice offers what it currently holds, while an answer cell asks for its target
        // colour.
        if(select.getType() == ItemType.SELECT) {
            color = select.getFilledColor();
        } else {
            color = select.getColor();
        }

        // An empty choice cannot give a hint; returning false leaves the hint pending.
        if(color.Equals(string.Empty) && select.getType() == ItemType.SELECT) {
            return isRightClick;
        }

        bool isValid = false;

        foreach (GameItemController subItemController in answerControlList) {
            // The displaced colour goes back into the choice, so no colour is lost from the board.
            if(select.getType() == ItemType.SELECT) {
                if(subItemController.getColor().Equals(color) && !subItemController.isCorrect()) {
                    string tempColor = subItemController.getFilledColor();
                    subItemController.setImageColor(color, true);
                    subItemController.setFixed(true);
                    TipItemIndex.Add(subItemController.getData().index + string.Empty);
                    select.setImageColor(tempColor, true);
                    if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_CLONE) {
                        foreach(GameItemController subItemController2 in answerControlList) {
                            if (subItemController.getData().index == subItemController2.getData().cloneIndex) {
                                subItemController2.setImageColor(color, true);
                                subItemController2.setFixed(true);
                                TipItemIndex.Add(subItemController2.getData().index + string.Empty);
                                break;
                            }
                        }
                    }
                    isRightClick = true;
                    isValid = true;
                    break;
                }
            } else {
                // For an answer cell, isValid turns true on the first item scanned, so the shake
                // below is only reached for choices with no match.
                isValid = true;
                // The cell being hinted is allowed as its own source, so a cell already showing
                // its target is fixed in place.
                if(!subItemController.isCorrect() || (subItemController.isCorrect() && subItemController.getId() == select.getId()))  {
                    if (subItemController.getFilledColor().Equals(color)) { 
                        string tempColor = select.getFilledColor();
                        select.setImageColor(subItemController.getFilledColor(), true);
                        select.setFixed(true);
                        TipItemIndex.Add(select.getData().index + string.Empty);
                        subItemController.setImageColor(tempColor, true);

                        // In clone levels the clones of the hinted cell take its colour and are
                        // fixed. If the item it traded with is an answer cell, that item's clone
                        // takes the colour that moved there.
                        if(currentLevelData.getType() == Blendoku.GameType.GAME_TYPE_CLONE) {
                            foreach(GameItemController subItemController2 in answerControlList) {
                                if (select.getData().index == subItemController2.getData().cloneIndex) {
                                    subItemController2.setImageColor(color, true);
                                    subItemController2.setFixed(true);
                                    TipItemIndex.Add(subItemController2.getData().index + string.Empty);
                                    break;
                                }
                            }

                            if(subItemController.getType() == ItemType.ANSWER) {
                                foreach(GameItemController subItemController2 in answerControlList) {
                                    if (subItemController.getData().index == subItemController2.getData().cloneIndex) {
                                        subItemController2.setImageColor(tempColor, true);
                                        break;
                                    }
                                }
                            }
                        }

                        isRightClick = true;
                        break;
                    }
                }             
            }
        } 
        if(!isValid) {
            select.doShakeAnimation();
        }

        // Any selection is dropped after a hint so the next tap starts a new pair.
        if (selectedItem != null) {
            selectedItem.showCycle(cycleImage, false);
            selectedItem = null;
        }

        checkComplete();

        // Only a successful hint turns the hint button back on; onHint turned it off.
        if (isRightClick) {
            HUIEventManager.Instance.DispatchUIEvent (enUIEventID.UI_Set_GameHitButtonInteractable, new stUIEventParams(){ bool_param1 = true});
        }
        return isRightClick;
    }

    /// <summary>
    /// Solved when every answer item reports correct; choice items are not checked. A solved board
    /// blocks input and starts the ending sequence once.
    /// </summary>
    void checkComplete ()
    {
        bool isBingo = true;
        
        foreach (GameItemController subItemController in answerControlList) {
            if (subItemController.getType() == ItemType.ANSWER) {
				if (!subItemController.isCorrect ()) {
					isBingo = false;
					break;
				}
            }
        }


        if (isBingo) {
           AudioManager.PlayOneShot (eAudioId.heoduko_success);
            HUIEventHelper.DisableGameViewButtons ();
            isGameComplete = true;
            StartCoroutine(doComplete());
        }
    }

    /// <summary>
    /// Zooms answer items one by one about 0.067 s apart, then waits 0.3 s before reporting the
    /// level complete.
    /// </summary>
    IEnumerator doComplete()
    {
        foreach(GameItemController subItemController in answerControlList) {
            if (subItemController.getType() == ItemType.ANSWER) {
                subItemController.doZoomAnimation();
                yield return new WaitForSeconds(0.067f);
            }
        }

        yield return new WaitForSeconds(0.3f);
        LevelManager.levelComplete();
	}

    /// <summary>
    /// Shuffles minValue..maxValue by sorting the values on random byte keys, then keeps the first
    /// count. With keys 200, 5, 90, 17 on values 0 to 3, sorting gives 1, 3, 2, 0.
    /// </summary>
    int[] GetRandomUnrepeatArray(int minValue, int maxValue, int count)//得到不重复的随机数，count代表数量
    {
        System.Random random = new System.Random();
        int range = maxValue - minValue + 1;
        byte[] keys = new byte[range];//如果count大于该范围，会报错
        random.NextBytes(keys);
        int[] values = new int[range];
        for (int i = 0; i < range; i++)
            values[i] = i + minValue; //值为顺序数          
        // Equal keys may come out in either order, but every value still appears exactly once.
        Array.Sort<byte, int>(keys, values);//按key排序
        int[] results = new int[count];
        Array.Copy(values, results, count);
        return results;
    }

    void doAnimation ()
    {
        foreach (GameItemController controller in answerControlList) {
            controller.doInitAnimation();
        }
    }

    /// <summary>
    /// A hint with a selected item is applied at once; with none, or if that fails, it waits for
    /// the next click, and a tip is shown.
    /// </summary>
    void onHint(HUIEvent ev) {
        if(isGuideShowing) {
            return;
        }
        // The button stays off until a hint succeeds, so hints cannot stack while one is pending.
        HUIEventManager.Instance.DispatchUIEvent (enUIEventID.UI_Set_GameHitButtonInteractable, new stUIEventParams(){ bool_param1 = false});
        
        if(selectedItem != null) {
            hasAwardHint = !doHint(selectedItem);
        } else {
            hasAwardHint = true;
        }

        if(hasAwardHint) {
            showHintTip();
        }
    }

    /// <summary>
    /// Rebuilds the same level without the background animation and keeps hinted cells.
    /// </summary>
    void onReset(HUIEvent ev) {
        if(isGuideShowing) {
            return;
        }
        Load();
    }


    void onSkipGuide(HUIEvent ev) {
        HideGuide();
    }

    /// <summary>
    /// Ends the guide from a skip or from the guided swap, giving back normal input and dropping
    /// the preselected start cell.
    /// </summary>
    void HideGuide() {
        maskImage.gameObject.SetActive(false);
        GuideLayout.SetActive(false);
        isGuideShowing = false;
        isClickable = true;
        cycleImage.gameObject.SetActive(false);
        selectedItem = null;

        HideGuideHand();
    }

    /// <summary>
    /// The tip is shown at most 10 times, counted across sessions in the stored counter.
    /// </summary>
    void showHintTip() {
         int hintTimes=HPrefs.GetValue<int>("KEY_BLENDOKU_HINT_SHOW_TIMES",0);

                if(hintTimes<10)
                { 
                    // Resets to the raised start first, because FlyHintTo moves relative to the
                    // current position.
                    HintLayout.transform.position = new Vector3(originHintPosition.x, originHintPosition.y + HintOffset + 0.1f, originHintPosition.z);
				    FlyHintTo(HintLayout, HintText, 2);
                    hintTimes++;
                    HPrefs.SetValue<int>("KEY_BLENDOKU_HINT_SHOW_TIMES",hintTimes);
                }
    }

    /// <summary>
    /// Guide flow: the first text fades in, after 3 s the mask slides down, and after 2 more s the
    /// second text appears and a hand animates from the first choice to its target cell. A skip
    /// during the waits ends the flow early.
    /// </summary>
    IEnumerator ShowLevelGuide() {
        isGuideShowing = true;
        isClickable = false;
        maskImage.gameObject.SetActive(true);
        
        GuideLayout.SetActive(true);
        GudieText.text = string.Format(MultiUtils.GetString("str_Condition:Fi"));
        Vector3 originPosition = GudieText.transform.position;
        FlyTo(GudieText);
       

        yield return new WaitForSeconds(3);
        
        // Slide distance is the root height minus 578, so the mask moves further on taller
        // screens.
        float offsetY = root.GetComponent<RectTransform>().rect.height - 578;
        Vector3 position = maskImage.transform.localPosition;
        Vector3 endPosition = new Vector3(position.x, position.y - offsetY, position.z);
        maskImage.GetComponent<RectTransform>().DOLocalMove(endPosition, 2f, false);
       
        yield return new WaitForSeconds(2);
        // A skip during the waits clears isGuideShowing, so the rest of the guide is abandoned.
        if (!isGuideShowing) yield break;
         
        maskImage.gameObject.SetActive(false);
        GudieText.text = string.Format(MultiUtils.GetString("str_FilltheCOLOR"));
        // The first FlyTo left the text lowered, so it is put back before flying again.
        GudieText.transform.position = originPosition;
        FlyTo(GudieText);
        Color temp = GudieText.color;
        GudieText.color = new Color(temp.r, temp.g, temp.b, 1f);

        Vector3[] path = new Vector3[2];
        string color = string.Empty;
        // The first choice item is preselected as the guide's drag source; its id limits input in
        // pointerDown, OnPointerUp and onItemClick.
        foreach(GameItemController subItemController in answerControlList) {
            if (subItemController.getType() == ItemType.SELECT) {
                subItemController.showCycle(cycleImage, true);
                startGuideIndex = subItemController.getId();
                color = subItemController.getFilledColor();
                selectedItem = subItemController;
                path[0] = subItemController.gameObject.transform.position;
                break;
            }
        }

        // The target is the first non-fixed item, other than the source, whose target colour is
        // the source's colour.
        foreach(GameItemController subItemController in answerControlList) {
            if (subItemController.getColor().Equals(color) && subItemController.getId() != startGuideIndex && !subItemController.isFixed()) {
                endGuideIndex = subItemController.getId();
                path[1] = subItemController.gameObject.transform.position;
                break;
            }
        }

        isClickable = true;
        if(isGuideShowing) {
            // Re-checked because a skip could have ended the guide; HideGuideHand destroys this
            // object.
            guideHand = Instantiate(GuideHandPrefab);
            guideHand.transform.localScale = guideHand.transform.localScale * 0.5f;
            guideHand.transform.parent = contentLayout.transform;
            guideController = guideHand.GetComponent<GuideHand>();
            guideController.StartMoveAnim(path, 0.5f);
        }
    }

    /// <summary>
    /// Ids of the two items the guide allows input on.
    /// </summary>
    int startGuideIndex;

    int endGuideIndex;

    GuideHand guideController;

    GameObject guideHand;

    private Vector3 originGuideDescPosition;

    /// <summary>
    /// Stops and destroys the hand if one exists, and always hides the guide layout.
    /// </summary>
    private void HideGuideHand() {
        if(guideHand != null) {
            guideController.StopGuideAnim();
            GameObject.Destroy(guideHand);
            guideHand = null;
        }

        GuideLayout.SetActive(false);
    }

    /// <summary>
    /// Fades a graphic in while it rises 0.2, holds for interval seconds, then fades it out while
    /// lowering it.
    /// </summary>
    void FlyTo(Graphic graphic, int interval = 4) {
        RectTransform root = graphic.rectTransform;
        // Both move targets are computed at creation from this lowered position, so the exit ends
        // 0.4 below where the graphic started.
        root.position = new Vector3(root.position.x, root.position.y - 0.2f, root.position.z);
        Color c = graphic.color;
        c.a = 0;
        graphic.color = c;

        Sequence squence = DOTween.Sequence();
        Tweener tween1 = root.DOMoveY(root.position.y + 0.2f, 0.5f, false);
        Tweener tween2 = root.DOMoveY(root.position.y - 0.2f, 0.5f, false);
        Tweener tween3 = graphic.DOColor(new Color(c.r, c.g, c.b, 1), 0.5f);
        Tweener tween4 = graphic.DOColor(new Color(c.r, c.g, c.b, 0), 0.5f);
        squence.Append(tween1);
        squence.Join(tween3);
        squence.AppendInterval(interval);
        squence.Append(tween2);
        squence.Join(tween4);
    }

    /// <summary>
    /// Vertical distance, in world units, of the hint panel's raised starting point above its
    /// layout position.
    /// </summary>
    float HintOffset = 1.2f;
    /// <summary>
    /// Slides the panel down by HintOffset + 0.4, holds, then returns it to where it was at call
    /// time. From the start set in showHintTip (origin + 1.3) it shows at origin - 0.3 and goes
    /// back to origin + 1.3.
    /// </summary>
    void FlyHintTo(GameObject root, Graphic graphic, int interval = 4) {
        RectTransform report = root.GetComponent<RectTransform>();

        Sequence squence = DOTween.Sequence();
        Tweener tween1 = report.DOMoveY(report.position.y - HintOffset - 0.4f, 0.6f, false);
        Tweener tween2 = report.DOMoveY(report.position.y, 0.6f, false);
        squence.Append(tween1);
        squence.AppendInterval(interval);
        squence.Append(tween2);
    }
}
