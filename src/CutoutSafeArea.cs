/*
 * When enabled, insets this RectTransform from the top and bottom by the cutout heights that
 * ScreenCutout reports, or clears both insets on screens without a cutout.
 */
using UnityEngine;
using Pelvavik;


public class CutoutSafeArea : MonoBehaviour
{
	private RectTransform _rectTransform;
	/// <summary>
	/// Looks up the RectTransform once and caches it for later calls.
	/// </summary>
	private RectTransform rectTransform
	{
		get
		{
			if (_rectTransform == null)
			{
				_rectTransform = this.GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}

	void OnEnable()
	{
		setSaveArea();
	}


	private void setSaveArea()
	{
		if (ScreenCutout.IsCutoutScreen())
		{
			var height = ScreenCutout.GetTopHeight();
			// The y of offsetMax is negative, so the top edge moves down by height; the positive
			// offsetMin y moves the bottom edge up.
			rectTransform.offsetMax = new Vector2(0, -1 * height);

			var bottomHeight = ScreenCutout.GetBottomHeight();
			rectTransform.offsetMin = new Vector2(0, 1 * bottomHeight);
		}
		else
		{
			rectTransform.offsetMax = Vector2.zero;
			rectTransform.offsetMin = Vector2.zero;
		}
	}
}
