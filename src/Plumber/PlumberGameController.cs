using UnityEngine;

namespace Plumber
{
    /// <summary>
    /// Passes the game HUD's hint, reset and skip-guide events to the level of the Plumber scene.
    /// </summary>
    public class PlumberGameController : MonoBehaviour
    {
        /// <summary>
        /// Pipes one hint sets right.
        /// </summary>
        private const int HINT_PIPES_COUNT = 3;

        private void Awake()
        {
            HUIEventHelper.AddHintListener(OnHint);
            HUIEventHelper.AddResetListener(OnReset);
            HUIEventHelper.AddSkipGuideListener(OnSkipGuide);
        }

        private void OnDestroy()
        {
            HUIEventHelper.RemoveHintListener(OnHint);
            HUIEventHelper.RemoveResetListener(OnReset);
            HUIEventHelper.RemoveSkipGuideListener(OnSkipGuide);
        }

        private void OnHint(HUIEvent e)
        {
            LevelGenerator.Instance.RandomHintPipes(HINT_PIPES_COUNT);
        }

        private void OnReset(HUIEvent e)
        {
            LevelGenerator.Instance.ResetPipesFront();
        }

        private void OnSkipGuide(HUIEvent e)
        {
            LevelGenerator.Instance.SkipNewbieGuide();
        }
    }
}
