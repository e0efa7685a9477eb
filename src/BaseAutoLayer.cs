/*
 * Base for components that set render sorting order from a base layer value passed in.
 */
using UnityEngine;
using Pelvavik;


public abstract class BaseAutoLayer : MonoBehaviour
{
	protected abstract void OnValidate();
	public abstract void RefreshLayer(int targetLayer);
}
