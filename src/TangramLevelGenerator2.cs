/*
 * Drives the level editor. It lays out a (CELL_COUNT + 1) by (CELL_COUNT + 1) grid of nodes, draws
 * the lines between neighboring nodes, and holds the editing state that TouchManager reads and
 * changes: the selected points, the piece data, the drawn line objects, and pieceIndex. OnEnable,
 * clear and setCellCount all rebuild through init, which empties that state and schedules initData
 * to draw the grid lines. save turns the pieces into a LevelData split into ordinary and obstacle
 * pieces, then hands it to the level selector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TangramLevelGenerator2 : MonoBehaviour
{
    public GameObject nodePrefab;
    public GameObject cellLinePrefab;
    public GameObject cells;
    public GameObject cellLines;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; TouchManager reaches the editor's state through it.
    /// </summary>
    public static TangramLevelGenerator2 instance;
    public Text level;
    public Text toast;
    public Text cellCountView;
    public Toggle zhangai;
    public InputField input1;
    public InputField input2;
    public List<List<TangramGeneratorNodeController>> nodes = new List<List<TangramGeneratorNodeController>>();
    public List<TangramPieceData> pieceDatas = new List<TangramPieceData>();
    public List<Vector3> selectPoints = new List<Vector3>();
    public List<GameObject> lineRenders = new List<GameObject>();
    /// <summary>
    /// Start positions in selectPoints, one per piece, in ascending order; TouchManager also uses
    /// these values as indexes into lineRenders.
    /// </summary>
    public List<int> pieceIndex = new List<int>();
    void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
    void Start()
    {
        LogUtil.Log("=====modify start");
        // Unity calls OnEnable before Start, which has already set the grid up.
        TangramAreaUtils.Instance.setCellCount(TangramAreaUtils.OLD_CELL_COUNT);
        cellCountView.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnEnable()
    {
        // Every enable reverts to the old grid size, which also resets the cached cell scale,
        // before rebuilding, so a size set earlier through setCellCount is not kept.
        TangramAreaUtils.Instance.setCellCount(TangramAreaUtils.OLD_CELL_COUNT);
        cellCountView.text = string.Empty;
        this.init();
    }
    void init()
    {
        // modifyIndex is zero-based, so the label shows it plus one.
        this.level.text = "当前修改序号: " + (TangramLevelSelector.instance.modifyIndex + 1);
        pieceIndex.Clear();
        pieceDatas.Clear();
        selectPoints.Clear();
        zhangai.isOn = false;
        //清空所有的线条
        for (int i = 0; i < lineRenders.Count; i++)
        {
            // Unity defers Destroy to the end of the frame, so these objects are still present for
            // the rest of this call.
            GameObject.Destroy(lineRenders[i]);
        }
        lineRenders.Clear();
        //清空旧的格子
        foreach (Transform child in cells.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        nodes.Clear();
        //清楚格子线
        foreach (Transform child in cellLines.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        //初始化格子集合
        cells.GetComponent<GridLayoutGroup>().cellSize = new Vector2(990f / (TangramAreaUtils.CELL_COUNT + 1), 990f / (TangramAreaUtils.CELL_COUNT + 1));
        if (nodes.Count <= 0)
            for (int i = 0; i <= TangramAreaUtils.CELL_COUNT; i++)
            {
                for (int j = 0; j <= TangramAreaUtils.CELL_COUNT; j++)
                {
                    if (nodes.Count <= i)
                    {
                        nodes.Add(new List<TangramGeneratorNodeController>());
                    }

                    List<TangramGeneratorNodeController> row = nodes[i];
                    // TouchManager looks nodes up as nodes[y][x], so i is the row and j the
                    // column.
                    GameObject node = Instantiate(this.nodePrefab, this.cells.transform);

                    TangramGeneratorNodeController generatorNodeController = node.GetComponent<TangramGeneratorNodeController>();
                    generatorNodeController.init(i, j);
                    row.Add(generatorNodeController);
                }
            }
        else
        {
            for (int i = 0; i <= TangramAreaUtils.CELL_COUNT; i++)
            {
                for (int j = 0; j <= TangramAreaUtils.CELL_COUNT; j++)
                {
                    nodes[i][j].setAsCurrentSelected(false);
                }
            }
        }

        //初始化数据
        Invoke("initData", 0.2f);

        //设置第一个点为起始点
        pieceIndex.Add(0);
    }

    public Vector3 getWorldPos(RectTransform transform)
    {
        Vector3[] corners = new Vector3[4];
        transform.GetWorldCorners(corners);
        // Finds the rect's center from its corners: x midway along the top edge and y midway up
        // the left edge.
        return new Vector3((corners[2].x + corners[1].x) / 2, (corners[1].y + corners[0].y) / 2);
    }

    //绘制格子线
    void initData()
    {
        LogUtil.Log("=====initData start");
        for (int i = 0; i <= TangramAreaUtils.CELL_COUNT; i++)
        {
            for (int j = 0; j <= TangramAreaUtils.CELL_COUNT; j++)
            {
                // Each node draws a line to every existing neighbor, so each shared edge is drawn
                // twice, once from each end; 11 by 11 nodes produce 440 line objects.
                if (i != 0)
                {
                    // Grid lines go under cellLines rather than into lineRenders, so undo and
                    // obstacle marking never reach them.
                    GameObject line = GameObject.Instantiate(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRender = line.GetComponent<LineRenderer>();
                    lineRender.positionCount = 2;
                    lineRender.SetPosition(0, nodes[i][j].transform.position);
                    lineRender.SetPosition(1, nodes[i - 1][j].transform.position);
                }

                if (i != TangramAreaUtils.CELL_COUNT)
                {
                    GameObject line = GameObject.Instantiate(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRender = line.GetComponent<LineRenderer>();
                    lineRender.positionCount = 2;
                    lineRender.SetPosition(0, nodes[i][j].transform.position);
                    lineRender.SetPosition(1, nodes[i + 1][j].transform.position);
                }

                if (j != 0)
                {
                    GameObject line = GameObject.Instantiate(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRender = line.GetComponent<LineRenderer>();
                    lineRender.positionCount = 2;
                    lineRender.SetPosition(0, nodes[i][j].transform.position);
                    lineRender.SetPosition(1, nodes[i][j - 1].transform.position);
                }

                if (j != TangramAreaUtils.CELL_COUNT)
                {
                    GameObject line = GameObject.Instantiate(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRender = line.GetComponent<LineRenderer>();
                    lineRender.positionCount = 2;
                    lineRender.SetPosition(0, nodes[i][j].transform.position);
                    lineRender.SetPosition(1, nodes[i][j + 1].transform.position);
                }
            }
        }
    }

    public void save()
    {
        try
        {
            bool isComplete = true;
            LevelData levelData = new LevelData();

            for (int i = 0; i < pieceDatas.Count; i++)
            {
                // Stops at the first piece whose vertexes cannot be computed; with no pieces,
                // isComplete stays true and an empty level is saved.
                isComplete = TangramLevelGenerator.computeVertexs(pieceDatas[i]);
                if (isComplete == false)
                {
                    break;
                }
            }

            if (isComplete == true)
            {
                List<TangramPieceData> ObstaclePieceDatasRes = new List<TangramPieceData>();
                List<TangramPieceData> PieceDatasRes = new List<TangramPieceData>(this.pieceDatas);
                // Walking backwards keeps RemoveAt from shifting entries not yet visited.
                // Obstacles are taken out of a copy of pieceDatas, in reverse order.
                for (int i = pieceDatas.Count - 1; i >= 0; i--)
                {
                    if (pieceDatas[i].getIsObstacle())
                    {
                        ObstaclePieceDatasRes.Add(pieceDatas[i]);
                        PieceDatasRes.RemoveAt(i);
                    }
                }
                // The lists handed over are new lists, but the piece objects inside them are the
                // same ones the editor holds.
                levelData.setPieces(new List<TangramPieceData>(PieceDatasRes));
                levelData.setObstaclePieces(new List<TangramPieceData>(ObstaclePieceDatasRes));
                //保存格子设置
                levelData.setCellCount(TangramAreaUtils.CELL_COUNT);
                TangramLevelSelector.instance.modifyComplete(levelData);
                showToast("保存成功");
            }
            else
            {
                showToast("保存失败");
            }

        }
        catch (System.Exception)
        {
            // Any exception raised while computing vertexes or handing the level over produces the
            // same failure toast.
            showToast("保存失败");
        }
    }

    public void back()
    {
        TangramLevelSelector.instance.modifyBack();
    }

    public void showToast(string msg)
    {
        toast.text = msg;
        // Each call schedules its own clear after 3 seconds; earlier pending clears are
        // cancelled.
        CancelInvoke("cancelToast");
        Invoke("cancelToast", 3);
    }

    //取消提示文字
    public void cancelToast()
    {
        toast.text = string.Empty;
    }
    //清空当前游戏绘制样式
    public void clear()
    {
        // Unlike OnEnable, this rebuild keeps the current CELL_COUNT.
        init();
    }

    //是否为障碍模式
    public bool isZhangAiMode()
    {
        return zhangai.isOn;
    }

    public void setCellCount()
    {
        // int.Parse throws on empty or non-numeric text, leaving CELL_COUNT and the grid
        // unchanged.
        int count = int.Parse(this.cellCountView.text);
        // Written straight to the static field, so TangramAreaUtils and TouchManager read the new
        // size immediately.
        TangramAreaUtils.CELL_COUNT = count;
        init();
    }
}
