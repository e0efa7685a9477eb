/*
 * Sends exception reports by form POST to a test or production endpoint chosen by isTest. A device
 * and build summary, built once in Initialize, is prepended to each message. Both the success and
 * failure callbacks write to the error log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pelvavik;
using UnityEngine;



public class ReportError : Singleton<ReportError>
{
    /// <summary>
    /// Starts true, so reports sent before Initialize go to the test endpoint.
    /// </summary>
    private bool isTest  = true;

    /// <summary>
    /// Static and rebuilt on each Initialize call; every report includes it.
    /// </summary>
    private static string baseInfo = string.Empty;

    public void Initialize(bool _isTest)
    {
        isTest = _isTest;

        StringBuilder baseInfoB = new StringBuilder();
        baseInfoB.AppendLine(string.Format("version:{0}", Application.version));
        baseInfoB.AppendLine(string.Format("isTest:{0}", _isTest));
        // Records whether the client was upgraded, and from which version to which.
        baseInfoB.AppendLine(string.Format("isUpgrage:{0}--{1}->{2}", ClientVersion.isUpgrade, ClientVersion.fromVersion, ClientVersion.toVersion));
        baseInfoB.AppendLine("os Ver=" + SystemInfo.operatingSystem);
        baseInfoB.AppendLine("Model=" + SystemInfo.deviceModel);
        baseInfoB.AppendLine("Screen=" + Screen.width + "x" + Screen.height);
        baseInfoB.AppendLine("Language=" + Application.systemLanguage);

        baseInfo = baseInfoB.ToString();
    }

    private string getUrl()
    {
        if (isTest)
            return "http://test.reports.example/api/puzzlebox/exception";
        else
            return "http://www.reports.example/api/puzzlebox/exception";
    }

    /// <summary>
    /// Report the specified msg.上报异常信息
    /// </summary>
    /// <param name="msg">Message.</param>
    public static void Report(string msg)
    {
        string url = Singleton<ReportError>.Instance.getUrl();

        // The p field is "2" only on iPhone players and "1" elsewhere; the e field joins the
        // summary with the message.
        Dictionary<string, string> postParam = new Dictionary<string, string>()
        {
            { "did", SystemInfo.deviceUniqueIdentifier.ToLower()},
            { "p", Application.platform != RuntimePlatform.IPhonePlayer ? "1" : "2"},
            { "v", Application.version },
            { "e", "baseInfo:" + baseInfo + " info:" + msg },
        };

        NetManager.PostForm(url, postParam, (_url, _data) =>
        {
            LogUtil.LogError("report success " + msg);
        },
        (_url, _error) =>
        {
            LogUtil.LogError("report error " + _error);
        });
    }
}
