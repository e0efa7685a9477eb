// Stand-in for Unity's engine: TextAsset (a file's bytes and text).
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, there is no public TextAsset(string) constructor.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; m_Name = name; }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() { return text; }
    }
}
