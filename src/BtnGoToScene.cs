/*
 * On Start, hooks this object's Button, if it has one, so a click loads the scene named by
 * sceneName.
 */
using UnityEngine;
using Pelvavik;
using DG.Tweening;


public class BtnGoToScene : MonoBehaviour
{
	public string sceneName;

	private void Start()
	{
		var btnCompent = this.GetComponent<UnityEngine.UI.Button>();
		if (btnCompent != null)
		{
			btnCompent.onClick.AddListener(() =>
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			});
		}
	}
}
