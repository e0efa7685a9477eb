using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Experience for completing a new level, by the difficulty of its section.
/// </summary>
[System.Serializable, ProtoContract]
public class gameExperience
{
    [ProtoMember(1)]
    public Dictionary<string, int> experience = new Dictionary<string, int>();

    public int GetExp(string difficulty)
    {
        return experience.GetValueOrDefault(difficulty);
    }
}
