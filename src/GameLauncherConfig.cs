/*
 * An inspector-edited asset, created from the Tools menu, that holds launch switches: the global
 * game config, logging, test-server and channel selection, and HTTP and download limits.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Tools/GameLauncherConfig")]
public class GameLauncherConfig : ScriptableObject
{
    [Header("客户端游戏开关，很重要，必须检查")]
    [SerializeField]
    public GlobalGameConfig globalGameConfig; 

    [Header("Manager 日志开关")]
    [SerializeField]
    public bool useLog = true;
    public bool devMode = true;
    [Header("True 测试服")] [SerializeField]
    public bool isTest = true;
    [Header("渠道版本 Ac/Official")] [SerializeField]
    public enGameChannel gameChannel = enGameChannel.Official;

    /// <summary>
    /// Range only clamps the inspector slider; code that assigns the field is not limited.
    /// </summary>
    [Header("Http TimeOut")]
    [Range(1,20)][SerializeField]
    public int httpTimeOut = 3;
    
    [Header("同时下载数量")]
    [Range(3, 20)]
    [SerializeField]
    public int maxDownloads = 3;

    [Header("下载错误重试次数")]
    [Range(3, 15)]
    [SerializeField]
    public int maxErrorDownloads = 3;
}
