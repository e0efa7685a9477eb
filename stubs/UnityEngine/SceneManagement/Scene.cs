// Stand-in for Unity's engine: SceneManagement.Scene (a scene of the scene table, by name).
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Equality goes by name here, unlike Unity, which compares scene handles.
    /// </summary>
    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name) { m_Name = name; }

        public string name { get { return m_Name ?? ""; } }
        public bool IsValid() { return !string.IsNullOrEmpty(m_Name); }

        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return name.GetHashCode(); }
    }

    public enum LoadSceneMode { Single = 0 }
}
