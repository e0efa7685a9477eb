using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The progress of one game: its sections that have completed levels.
/// </summary>
public class GameSectionsData
{
    [JsonProperty("type")]
    public GameType eGameType;

    [JsonProperty("sections")]
    public List<GameSectionData> gameSections = new List<GameSectionData>();
}
