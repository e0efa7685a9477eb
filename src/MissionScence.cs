/*
 * Holds a content reference; its Start and Update bodies are empty.
 */
using UnityEngine;

public class MissionScence : MonoBehaviour {

	public GameObject content;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
