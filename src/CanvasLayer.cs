/*
 * Puts this object's Canvas on the ForwardUI sorting layer, ordered just above a given base layer
 * by sibling position; it also runs in edit mode.
 */
using UnityEngine;
using Pelvavik;
using DG.Tweening;


[ExecuteInEditMode]
public class CanvasLayer : BaseAutoLayer
{
	public Canvas selfCanvas;

	public override void RefreshLayer(int targetLayer)
	{
		if(selfCanvas == null)
		{
			selfCanvas = gameObject.GetComponent<Canvas>();
		}
		if(selfCanvas)
		{
			selfCanvas.sortingLayerName = "ForwardUI";
			// With targetLayer 10 and sibling index 2, sortingOrder becomes 13; the +1 keeps index
			// 0 above the base.
			selfCanvas.sortingOrder = targetLayer + this.transform.GetSiblingIndex() + 1;
		}
	}

	protected override void OnValidate()
	{

	}
}
