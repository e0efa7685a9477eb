/*
 * Context that opens the scene loading view when pushed and carries no data of its own.
 */
using Pelvavik;

public class SceneLoadingContext:BaseContext {
    public SceneLoadingContext() : base(UIType.SceneLoadingView) {
    }
}
