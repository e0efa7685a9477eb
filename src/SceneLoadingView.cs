/*
 * Loading screen that only shows itself on enter and hides itself on exit.
 */
using Pelvavik;

public class SceneLoadingView : BaseView {
    public override void OnEnter(BaseContext context) {
        SetActive(true);
    }
    public override void OnExit(BaseContext context) {
        SetActive(false);
    }
}
