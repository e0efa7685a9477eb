namespace Pelvavik
{
    /// <summary>
    /// Plain C# singleton. Instance creates the object on first use; Create replaces it with a new
    /// one, which the launcher does once at start so every run begins with empty managers.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }

        public static T Create()
        {
            _instance = new T();
            return _instance;
        }
    }
}
