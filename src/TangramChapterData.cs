/*
 * Serializable containers for level data: a chapter holds its index and its ordered levels, and
 * TChapters wraps a list of chapters. Their fields are private but marked SerializeField, so
 * JsonUtility still writes and reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
unity Inspector界面编辑JSON

写类时时加上 Serializable ，需要JSON序列化的变量，添加 SerializeField
Unity可以生成JSON。
serialization

*/

[Serializable]
public class TangramChapterData
{
    /**当前章节索引 */
    [SerializeField]
    private int chapterIndex;
    /**各关卡数据 */
    [SerializeField]
    private List<LevelData> levels;

    public List<LevelData> getLevels(){
        return levels;
    }
    public void setLevels(List<LevelData> levels){
        this.levels = levels;
    }
    public int getChapterIndex(){
        return chapterIndex;
    }
    public void setChapterIndex(int chapterIndex){
        this.chapterIndex = chapterIndex;
    }
}

[Serializable]
public class TChapters{
    [SerializeField]
    private List<TangramChapterData> chapters;
    /// <summary>
    /// Returns the whole chapter list, not a single chapter; the list itself is handed out, so
    /// edits to it change this object.
    /// </summary>
    public List<TangramChapterData> getChapter(){
        return chapters;
    }

    public void setChapter(List<TangramChapterData> chapters){
        this.chapters = chapters;
    }
}
