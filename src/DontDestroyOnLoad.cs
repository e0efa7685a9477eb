/*
 * Keeps this GameObject alive across scene loads, starting from its Start call.
 */
using UnityEngine;
using Pelvavik;


public class DontDestroyOnLoad : MonoBehaviour
{
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
}
