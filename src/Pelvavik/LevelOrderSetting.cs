/*
 * Forwards the cancel and confirm clicks of the level-order panel to callbacks, while its owner
 * fills and reads orderDropdown.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Pelvavik
{
    public class LevelOrderSetting : MonoBehaviour
    {
		public Dropdown orderDropdown;

        public System.Action onCancelEvent;
        public System.Action onPositiveEvent;
		public void OnCanelClick() {
			if (onCancelEvent != null) {
				onCancelEvent ();
			}
		}

		public void OnPositiveClick() {
			if (onPositiveEvent != null) {
				onPositiveEvent ();
			}
		}
    }
}
