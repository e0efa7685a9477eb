using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The completed levels (0-based) of one section.
/// </summary>
public class GameSectionData
{
    [JsonProperty("id")]
    public int Id;

    [JsonProperty("levels")]
    public List<int> mCompletedLevels = new List<int>();

    public int GetCompletedLevelCount()
    {
        return mCompletedLevels.Count;
    }
}
