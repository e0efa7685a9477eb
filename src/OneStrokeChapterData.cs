/*
 * Holds one chapter's index and its ordered list of level data, stored by Unity serialization and
 * by Newtonsoft.Json under the short keys "1" and "2"; the list is handed out and stored by
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class OneStrokeChapterData 
{
    [SerializeField]
    [JsonProperty("1")]
    private int chapterIndex;

    [SerializeField]
    [JsonProperty("2")]
    private List<OneStrokeLevelData> levels;

    public List<OneStrokeLevelData> getLevels()
    {
        return levels;
    }

    public void setLevels(List<OneStrokeLevelData> levels)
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
