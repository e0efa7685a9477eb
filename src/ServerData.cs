using ProtoBuf;

/// <summary>
/// The server settings: start coins and hint price, the player level table, game unlock levels,
/// experience per difficulty, ads, rewards, missions, shop sale and pushes. Bundled as pb_data and
/// replaced by a newer download; version is the number the download compares.
/// </summary>
[System.Serializable, ProtoContract]
public class ServerData
{
    [ProtoMember(1)]
    public int version;

    [ProtoMember(2)]
    public globalSettings global;

    [ProtoMember(3)]
    public userLevel userLevel;

    [ProtoMember(4)]
    public gameUnclock gameUnclock;

    [ProtoMember(5)]
    public gameExperience gameExperience;

    [ProtoMember(6)]
    public adSettings adsettings;

    [ProtoMember(7)]
    public newPlayerReward newPlayerReward;

    [ProtoMember(8)]
    public timedReward timedReward;

    [ProtoMember(9)]
    public missionSettings mission;

    [ProtoMember(10)]
    public shopSettings shopSettings;

    [ProtoMember(11)]
    public pushSetting pushActiveUser;

    [ProtoMember(12)]
    public pushSetting pushDailyReward;
}
