/*
 * Context that opens the settings view and carries no extra data.
 */
using Pelvavik;

public class SettingContext : BaseContext {
    public SettingContext() : base(UIType.SettingView) { }
}
