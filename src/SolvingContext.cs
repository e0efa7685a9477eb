/*
 * Context bound to UIType.SolvingView, carrying nothing beyond the base.
 */
using Pelvavik;
using UnityEngine;

public class SolvingContext : BaseContext {
  public SolvingContext() : base(UIType.SolvingView) {

  }
}
