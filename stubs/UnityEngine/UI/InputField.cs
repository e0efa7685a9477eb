// Stand-in for Unity's engine: UnityEngine.UI.InputField (what is typed, shown in its text component).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        string m_Text = string.Empty;

        /// <summary>The Text that shows what is typed.</summary>
        public Text textComponent { get; set; }

        /// <summary>What the player typed; the text component shows it at once.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                if (textComponent != null) textComponent.text = m_Text;
            }
        }
    }
}
