/*
 * Holds one level's nodes keyed by integer, a list of integer steps and the level index under
 * Newtonsoft.Json keys "1" to "3"; levelIndex is private and lacks SerializeField, so only JSON
 * keeps it.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

//表示数据
[System.Serializable]
public class OneStrokeLevelData
{
    [SerializeField]
    [JsonProperty("1")]
    private Dictionary<int, OneStrokeNode> nodes;

    [SerializeField]
    [JsonProperty("2")]
    private List<int> steps;

    [JsonProperty("3")]
    private int levelIndex;

    public void setSteps(List<int> steps) 
    {
        this.steps = steps;
    }

    public List<int> getSteps()
    {
        return steps;
    }

    public void setNodes(Dictionary<int, OneStrokeNode> nodes)
    {
        this.nodes = nodes;
    }

    public Dictionary<int, OneStrokeNode> getNodes()
    {
        return nodes;
    }

    public int getLevelIndex()
    {
        return levelIndex;
    }

    public void setLevelIndex(int levelIndex)
    {
        this.levelIndex = levelIndex;
    }
}
