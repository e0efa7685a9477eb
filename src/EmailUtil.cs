using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class EmailUtil
{
    public static void ContactUs(string content)
    {
        var toEmail = "pb_support@studio.example";
        var platform = string.Empty;

#if UNITY_IOS
		platform = "iOS";
#elif UNITY_ANDROID
        platform = "Android";
#endif
        string title = "PuzzleBox V" + Application.version + " " + platform;

        SendEmail(toEmail, title, content);
    }

    public static void SendEmail(string email, string subject, string body)
    {
        subject = MyEscapeURL(subject);
        body = MyEscapeURL(body);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }


   public static string getDefalutContent()
    {

        string textEmail = "";
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("--------------------------");
        sb.AppendLine("Please don't delete the important info below!");
        sb.AppendLine("Version=" + Application.version + " native=" + 13);
        sb.AppendLine("UDID=" + SystemInfo.deviceUniqueIdentifier);
        sb.AppendLine("os Ver=" + SystemInfo.operatingSystem);
        sb.AppendLine("Model=" + SystemInfo.deviceModel);
        int hours;

        var ts = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        hours = Math.Abs(ts.Hours);
        string temp = "-";
        if (ts >= TimeSpan.Zero)
        {
            temp = "+";
        }
        var zone = TimeZone.CurrentTimeZone;
        string zoneName = zone.IsDaylightSavingTime(DateTime.Now) ? zone.DaylightName : zone.StandardName;
        string tempStr = "GMT" + temp + hours.ToString("00") + Math.Abs(ts.Minutes).ToString("00") + "(" + zoneName + ")";


        sb.AppendLine("TimeZone=" + tempStr);
        sb.AppendLine("Screen=" + Screen.width + "x" + Screen.height);
        sb.AppendLine("Language=" +  Application.systemLanguage);

        textEmail = sb.ToString();

        return textEmail;
    }

}
