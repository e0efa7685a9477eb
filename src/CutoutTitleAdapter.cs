/*
 * When enabled, also in edit mode, stretches a title bar over a screen cutout. Its top edge moves
 * up by the cutout's top height, and its height grows by the same amount over defaultHeight.
 */
using UnityEngine;
using Pelvavik;


[ExecuteInEditMode]
public class CutoutTitleAdapter : MonoBehaviour
{
	[SerializeField]
	private float defaultHeight;

	private RectTransform _rectTransform;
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

	void Awake()
	{
	}

	void OnEnable()
	{
		setSaveArea();
		setRectHeight();
	}

	private void setSaveArea()
	{
		// Resetting first means a screen without a cutout ends with no top offset.
		rectTransform.offsetMax = Vector2.zero;
		if (ScreenCutout.IsCutoutScreen())
		{
			var height = ScreenCutout.GetTopHeight();
			rectTransform.offsetMax = new Vector2(0, height);
		}
	}

	private void setRectHeight()
	{
		if (ScreenCutout.IsCutoutScreen())
		{
			// With defaultHeight 120 and a top height of 44, the height becomes 164.
			rectTransform.SetHeight(defaultHeight + ScreenCutout.GetTopHeight());
		}
		else
		{
			rectTransform.SetHeight(defaultHeight);
		}
	}
}
