/*
 * Passes the popup's sprite and completion callback to MissionPropAnimView when that view opens.
 */
using System;
using UnityEngine;
using Pelvavik;

public class MissionPropAnimContext : BaseContext {

	public Sprite sprite;
	public Action onComplete;
	
	public MissionPropAnimContext (Sprite sprite,Action onComplete) : base (UIType.MissionPropAnimView)
	{
		this.sprite = sprite;
		this.onComplete = onComplete;
	}
}
