/*
 * Keeps a list of level records of type L in a JSON file under Application.persistentDataPath, and
 * rewrites the whole file after every change. Start creates an empty file when none exists and
 * falls back to an empty list when there is no text. Every other method uses levelList, so none of
 * them may be called before Start has run. BaseLevelList wraps the list in an object with a field,
 * which is the form JsonUtility reads and writes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 实现不同游戏的关卡数据载入，写入，删除，查看等益处
/// </summary>
public abstract class BaseLevelDataHelper<L> : MonoBehaviour, ILevelDataHelper
{
    BaseLevelList<L> levelList;
    // 文件名字
    string levelFileName;

    public abstract string GetLevelDataName();
    void Start()
    {
        var p = System.IO.Directory.GetCurrentDirectory();
        p = Application.persistentDataPath;
        levelFileName = System.IO.Path.Combine(p, GetLevelDataName());
        string jsonText = null;
        if (File.Exists(levelFileName))
        {
            jsonText = File.ReadAllText(levelFileName);
        }
        else
        {
            Directory.CreateDirectory(Path.GetDirectoryName(levelFileName));
            File.Create(levelFileName).Close();
        }
        LogUtil.Log ("levelFileName:" + levelFileName);
        if (!string.IsNullOrEmpty(jsonText)
            )
        {
            levelList = JsonUtility.FromJson<BaseLevelList<L>>(jsonText);
        }
        else
        {
            levelList = new BaseLevelList<L>();
            levelList.list = new List<L>();
        }
    }
    public void AppendLevelData(L level)
    {
        levelList.list.Add(level);
        SaveLevelData();
    }
    public void SaveLevelData()
    {
        string jsonString = JsonUtility.ToJson(levelList);
        File.WriteAllText(levelFileName,jsonString);
    }

    public void DeleteLevel(int index)
    {
        // RemoveAt throws when the index is out of range, and the levels after the index move down
        // by one.
        levelList.list.RemoveAt(index);
        SaveLevelData();
    }

    public int GetLevelCount()
    {
        return levelList.list.Count;
    }

    public List<L> GetLevelList()
    {
        return levelList.list;
    }
    public L GetLevelData(int index)
    {
        return levelList.list[index];
    }

    /// <summary>
    /// This swaps two entries rather than moving one. For example, indices 1 and 4 trade places,
    /// while indices 2 and 3 stay where they are.
    /// </summary>
    public void ChangeLevelOrder(int currentIndex, int newIndex)
    {
        var list = levelList.list;
        var t = list[currentIndex];
        list[currentIndex] = list[newIndex];
        list[newIndex] = t;
        SaveLevelData();
    }
}

public class BaseLevelList<T>
{
    public List<T> list;
}
