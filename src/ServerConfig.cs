using System;

/// <summary>
/// Holds the server settings. Initialize reads pb_data, the downloaded copy when the start-up
/// update saved one, else the bundled one, and hands the result to onLoaded.
/// </summary>
public class ServerConfig : MonoSingleton<ServerConfig>
{
    public ServerData ServerData { get; private set; }

    public void Initialize(bool isTest, Action<ServerData> onLoaded, bool useLog)
    {
        byte[] bytes = MonoSingleton<ResourceLoader>.Instance.LoadConfig("pb_data");
        if (bytes != null && bytes.Length > 0)
        {
            ServerData = ProtobufHelper.DeserializeObject<ServerData>(bytes);
        }
        if (useLog)
        {
            LogUtil.Log("ServerConfig version:" + (ServerData == null ? "none" : ServerData.version.ToString()));
        }
        onLoaded(ServerData);
    }

    public ServerData GetServerData()
    {
        return ServerData;
    }
}
