// Stand-in for Unity's engine: SystemInfo (a fixed device).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef"; } }
        public static string deviceModel { get { return "Generic Android"; } }
        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
    }
}
