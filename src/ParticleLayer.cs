/*
 * Puts every ParticleSystem renderer under this object on the ForwardUI sorting layer, ordered
 * just above a base layer by this object's sibling index; it also runs in edit mode.
 */
using UnityEngine;
using Pelvavik;
using System.Collections.Generic;


[ExecuteInEditMode]
public class ParticleLayer : BaseAutoLayer
{
	private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

	protected override void OnValidate()
	{
		InitChild();
	}

	public override void RefreshLayer(int targetLayer)
	{
		InitChild();
		foreach (ParticleSystem item in particleSystems)
		{
			var itemRenderer = item.GetComponent<Renderer>();
			itemRenderer.sortingLayerName = "ForwardUI";
			// Every system here gets the same order, e.g. base 10 and index 0 give 11.
			itemRenderer.sortingOrder = targetLayer + this.transform.GetSiblingIndex() + 1;
		}
	}

	private void InitChild()
	{
		// Clearing and refetching on each call picks up children added or removed since the last
		// call.
		particleSystems.Clear();
		var itemSystems = this.GetComponentsInChildren<ParticleSystem>();
		particleSystems.AddRange(itemSystems);
	}
}
