/*
 * Start and Update have empty bodies, so the component adds no behavior.
 */
using UnityEngine;
using Pelvavik;
using DG.Tweening;


public class ButtonAudioIgnore : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
