/*
 * Lets a key, Escape by default, click this object's Button when released, but only while the
 * button is interactable; it also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[ExecuteInEditMode]
public class ClickEventBinding : MonoBehaviour
{
	[SerializeField]
	private Button keyButton;
	[SerializeField]
	private KeyCode keyCode = KeyCode.Escape;

	void Awake()
	{
		keyButton = GetComponent<Button>();
	}

	void Update()
	{
		// GetKeyUp fires once per release, not every frame while the key is held.
		if (Input.GetKeyUp(keyCode))
		{
			if (keyButton && keyButton.interactable)
			{
				keyButton.onClick.Invoke();
			}
		}
	}
}
