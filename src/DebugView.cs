using UnityEngine;

/// <summary>
/// The test build's debug overlay, created by GameLauncher from its prefab. It is told which server
/// and mode the client runs with.
/// </summary>
public class DebugView : MonoBehaviour
{
    private bool isTestServer;
    private bool isDevMode;

    public void SetTestServer(bool testServer)
    {
        isTestServer = testServer;
        Debug.Log("[DebugView] test server: " + isTestServer);
    }

    public void SetDevMode(bool devMode)
    {
        isDevMode = devMode;
        Debug.Log("[DebugView] dev mode: " + isDevMode);
    }
}
