/*
 * Suggestion panel with four toggles and a text field; it activates on enter and deactivates once
 * its exit animation ends.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class UserSuggestionView : AnimateView
{
	public Toggle sug1;
	public Toggle sug2;
	public Toggle sug3;
	public Toggle sug4;
	public Text suggestionText;

	void InitUi()
	{

	}
	public override void OnEnter(BaseContext context)
	{
		SetActive(true);
		base.OnEnter(context);
		InitUi();
	}
	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
	}
	protected override void OnExitAnimateEnd(BaseContext context)
	{
		SetActive(false);
	}

	public void onSubmitClicked()
	{
	}
}
