using UnityEngine;
using UnityEngine.UI;

namespace Plumber
{
    /// <summary>
    /// The Plumber scene's own texts: the check's tip, the mixed-colour note and the solved mark.
    /// </summary>
    public class MainUi : MonoBehaviour
    {
        public static MainUi Instance;

        public Text TipText;
        public GameObject MulColorTip;
        public GameObject CompletedTip;

        private void Awake()
        {
            Instance = this;
        }

        public void SetTipText(string tip)
        {
            TipText.text = tip;
        }

        public void SetHasMulColor(bool hasMulColor)
        {
            MulColorTip.SetActive(hasMulColor);
        }

        public void SetCompleted(bool completed)
        {
            CompletedTip.SetActive(completed);
        }
    }
}
