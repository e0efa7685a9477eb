// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): every call becomes a log line.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log(string.Format("[Umeng] start appKey={0} channel={1}", appKey, channelId));
        }

        public static void SetLogEnabled(bool value) { Debug.Log("[Umeng] log enabled=" + value); }

        public static string GetDeviceInfo() { return SystemInfo.deviceUniqueIdentifier; }

        public static void Event(string eventId) { Debug.Log("[Umeng] event " + eventId); }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> kv in attributes) pairs.Add(kv.Key + "=" + kv.Value);
            Debug.Log("[Umeng] event " + eventId + " {" + string.Join(", ", pairs) + "}");
        }

        public static void onPause() { Debug.Log("[Umeng] pause"); }

        public static void onResume() { Debug.Log("[Umeng] resume"); }

        public static void onKillProcess() { Debug.Log("[Umeng] kill process"); }
    }

    public class GA : Analytics
    {
        public static void SetUserLevel(int level) { Debug.Log("[Umeng] user level " + level); }

        public static void StartLevel(string level) { Debug.Log("[Umeng] start level " + level); }

        public static void FinishLevel(string level) { Debug.Log("[Umeng] finish level " + level); }
    }
}
