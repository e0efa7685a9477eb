/*
 * Stores chapter layouts as JSON and reads them back in two ways: designer tooling writes and
 * reads one file per chapter in a Blocks folder under the process's working directory, while the
 * game reads chapters through Pelvavik.GameConfig with a JsonUtility parser. getLevel builds on
 * LoadChapterData to pick one level out of a chapter. A chapter holds a list of levels, and each
 * level keeps its grid as a flat list for JSON and rebuilds a square grid on first read.
 * BlocksPieceData describes one piece's shape, size and the grid cell it must occupy, and playGame
 * starts or restarts the loader scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class BlocksLevelManager : ILevelManager
{
    private static string CHAPTER_DATA_FILE_NAME = "BlocksChapterData_";
    private static string CHAPTER_DATA_FILE_SUFIX = ".json";
    private static string CACHE_PATH_DIR = Application.persistentDataPath + "/Blocks/";
    private static string CACHE_PATH = CACHE_PATH_DIR + CHAPTER_DATA_FILE_NAME;
    private static string RES_PATH = CHAPTER_DATA_FILE_NAME;
    //设计师帮忙从工程目录转移数据生成到这个路径下
    private static string GENEARTOR_PATH_DIR = Directory.GetCurrentDirectory() + "/Blocks/";
    /// <summary>
    /// File names are this prefix, then the chapter index, then .json; chapter 3 gives
    /// .../Blocks/BlocksChapterData_3.json.
    /// </summary>
    private static string GENEARTOR_PATH = GENEARTOR_PATH_DIR + CHAPTER_DATA_FILE_NAME;

    //将ChapterData数据保存到生成路径
    public static bool saveChapterDataToGenerator(BlocksChapterData chapterData)
    {

        // Any exception while creating the folder or opening or writing the file is swallowed, and
        // the only sign of it is the false return.
        try
        {
            if (!Directory.Exists(GENEARTOR_PATH_DIR))
            {
                Directory.CreateDirectory(GENEARTOR_PATH_DIR);
            }

            // The writer replaces an existing file for the same chapter index, so saving twice
            // keeps only the latest data.
            StreamWriter sw = new StreamWriter(GENEARTOR_PATH + chapterData.getChapterIndex() + CHAPTER_DATA_FILE_SUFIX);
            string json = JsonUtility.ToJson(chapterData);
            sw.Write(json); sw.Close();

            return true;
        }
        catch (System.Exception)
        {
        }
        return false;
    }


    //从生成路径读取ChapterData数据
    public static BlocksChapterData LoadChapterDataFromGenerator(int chapterIndex)
    {

        BlocksChapterData chapterDataRet = null;
        // Returns null when the file is missing, unreadable or not valid JSON, because every
        // exception is caught here.
        try
        {
            using (StreamReader streamReader = new StreamReader(GENEARTOR_PATH + chapterIndex + CHAPTER_DATA_FILE_SUFIX))
            {
                string text = streamReader.ReadToEnd();
                chapterDataRet = JsonUtility.FromJson<BlocksChapterData>(text);
            }
        }
        catch (System.Exception)
        {

        }
        return chapterDataRet;
    }

    /// <summary>
    /// Parser handed to GetSectionObject; it is created on the first load and reused for every
    /// chapter after that.
    /// </summary>
    private static Pelvavik.SectionStringToObject ContentStringToChapterData = null;

    //读取章节数据
    public static BlocksChapterData LoadChapterData(int chapterIndex)
    {

        BlocksChapterData chapterDataRet = null;
        try
        {
            GameType gameType = GameType.BLOCKS;
            int sectionIndex = chapterIndex;

            if(ContentStringToChapterData == null){
                ContentStringToChapterData  = (string sectionStr)=> {
                    return JsonUtility.FromJson<BlocksChapterData>(sectionStr);
                };
            }
            // The chapter index is used directly as the section index, and any failure inside the
            // lookup or the parser gives the caller null.
            chapterDataRet = Pelvavik.GameConfig.GetSectionObject<BlocksChapterData>(gameType, sectionIndex, ContentStringToChapterData);
        }
        catch (System.Exception)
        {

        }
        return chapterDataRet;
    }

    public static BlocksLevelData getLevel(int chapter, int level)
    {
        BlocksLevelData retLevelData = null;
        try
        {
            BlocksChapterData chapterData = LoadChapterData(chapter);
            if (chapterData != null)
            {
                // level is zero-based. An index out of range, or a chapter with no levels list,
                // throws inside the try, so the method returns null instead of failing.
                retLevelData = chapterData.getLevels()[level];
            }
        }
        catch (System.Exception)
        {

        }
        return retLevelData;
    }

    public void playGame(int section, int level)
    {

        string LoaderScene = "BlocksLevelLoader";
        //如果当前场景名等于加载的场景名 则 执行当前场景的初始化
        if (SceneManager.GetActiveScene().name == LoaderScene)
        {
            BlocksLevelLoader.instance.init();
        }
        else
        {
            PelvavikSceneManager.LoadSceneAsync(LoaderScene, true);
        }
    }
}
/// <summary>
/// 章节数据
/// </summary>
[System.Serializable]
public class BlocksChapterData
{
    /// <summary>
    /// The fields are private but marked SerializeField so JsonUtility writes and reads them.
    /// </summary>
    [SerializeField]
    private int chapterIndex;//章节序号
    [SerializeField]
    private List<BlocksLevelData> levels;//章节内关卡列表
    public BlocksChapterData() { }

    public List<BlocksLevelData> getLevels()
    {
        return levels;
    }

    public void setLevels(List<BlocksLevelData> levels)
    {
        this.levels = levels;
    }

    public int getChapterIndex()
    {
        return chapterIndex;
    }

    public void setChapterIndex(int chapterIndex)
    {
        this.chapterIndex = chapterIndex;
    }
}
/// <summary>
/// 关卡数据
/// </summary>
[System.Serializable]
public class BlocksLevelData
{
    /// <summary>
    /// This flat, row-by-row list is the only form of the grid that gets saved; cellsStatus is
    /// private and has no SerializeField, so JsonUtility skips it.
    /// </summary>
    [SerializeField]
    private List<int> cellsStatusArray;
    private List<List<int>> cellsStatus; // key-value存储的gridStatus，-3为完成 大于0为0塞有方块的状态；

    public BlocksLevelData() { }

    /// <summary>
    /// Keeps the given list itself rather than a copy and rebuilds the flat array row by row:
    /// [[a,b,c],[d,e,f]] becomes [a,b,c,d,e,f]. Later edits to the nested lists do not reach the
    /// flat array until this method runs again.
    /// </summary>
    public void setCellsStatus(List<List<int>> cellsStatus)
    {
        this.cellsStatus = cellsStatus;
        //同步数组数据，用于进行json序列化与反序列化
        cellsStatusArray = new List<int>();
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            for (int j = 0; j < cellsStatus[i].Count; j++)
            {
                cellsStatusArray.Add(cellsStatus[i][j]);
            }
        }
    }


    /// <summary>
    /// After deserialization only the flat array is set, so the grid is rebuilt once and then
    /// cached. The side length is the floor of the square root of the count: 64 entries give 8×8
    /// with [i][j] = array[i*8+j], and 70 entries also give 8×8 with the last 6 ignored. A
    /// non-square grid saved through setCellsStatus therefore comes back in a different shape.
    /// </summary>
    public List<List<int>> getCellsStatus()
    {
        if (cellsStatus == null)
        {
            //根据数组反序列化
            cellsStatus = new List<List<int>>();

            int rangeCount = (int)Mathf.Sqrt(cellsStatusArray.Count);
            for (int i = 0; i < rangeCount; i++)
            {
                List<int> rowList = new List<int>();
                for (int j = 0; j < rangeCount; j++)
                {
                    rowList.Add(cellsStatusArray[i * rangeCount + j]);
                }
                cellsStatus.Add(rowList);
            }
        }

        return cellsStatus;
    }
}
/// <summary>
/// 方块数据
/// </summary>
public class BlocksPieceData
{
    //初始化不同状态，只生成完成样式
    /// <summary>
    ///从设计器可视化后获取的单个拼图方块的坐标信息，用-1,0,1三种状态要比0,1状态运算要快
    /// </summary>
    private List<List<int>> cellsStatus;//这里需要序列化

    private int rowCount;//行数
    /// <summary>
    /// setToCorrectPos uses columnCount to centre the piece horizontally over the columns it
    /// covers.
    /// </summary>
    private int columnCount;//列数
    private int pieceIndex;//方块序号
    /// <summary>
    /// BlocksPieceController compares these with the snapped cell index and uses them to place a
    /// hinted piece.
    /// </summary>
    private int correctRow;//正确的行
    private int correctColumn;//正确的列

    public BlocksPieceData() { }

    public void setCellsStatus(List<List<int>> cellsStatus)
    {
        this.cellsStatus = cellsStatus;
    }

    public List<List<int>> getCellsStatus()
    {
        return cellsStatus;
    }

    /// <summary>
    /// 设置行数
    /// </summary>
    /// <param name="rowCount"></param>
    public void setRowCount(int rowCount)
    {
        this.rowCount = rowCount;
    }

    public int getRowCount()
    {
        return rowCount;
    }

    /// <summary>
    /// 设置列数
    /// </summary>
    /// <param name="columnCount"></param>
    public void setColumnCount(int columnCount)
    {
        this.columnCount = columnCount;
    }

    public int getColumnCount()
    {
        return columnCount;
    }

    /// <summary>
    /// 设置序号
    /// </summary>
    /// <param name="pieceIndex"></param>
    public void setPieceIndex(int pieceIndex)
    {
        this.pieceIndex = pieceIndex;
    }

    public int getPieceIndex()
    {
        return pieceIndex;
    }

    /// <summary>
    /// 正确的行列
    /// </summary>
    /// <param name="correctRow"></param>
    /// <param name="correctColumn"></param>
    public void setCorrectRowColumn(int correctRow, int correctColumn)
    {
        this.correctRow = correctRow;
        this.correctColumn = correctColumn;
    }

    public int getCorrectRow()
    {
        return correctRow;
    }

    public int getCorrectColumn()
    {
        return correctColumn;
    }
}
