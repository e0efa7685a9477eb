using ProtoBuf;

/// <summary>
/// The server's answer to the settings request; data is null when the client is up to date.
/// </summary>
[System.Serializable, ProtoContract]
public class ServerConfigResponse
{
    [ProtoMember(2)]
    public ServerData data;
}
