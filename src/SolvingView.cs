/*
 * Enabling the view on enter and disabling it on exit is all it does, with no animation.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

//转圈动画
public class SolvingView : BaseView {

  public override void OnEnter(BaseContext context) {
    SetActive(true);
  }

  public override void OnExit(BaseContext context) {
    SetActive(false);
  }
}
