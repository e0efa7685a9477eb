/// <summary>
/// The night mode setting, kept in prefs.
/// </summary>
public class SkinManager : MonoSingleton<SkinManager>
{
    public static bool isNightMode()
    {
        return HPrefs.GetValue<bool>(HPrefs.KEY_NIGHT_MODE, false);
    }

    public void changeNightMode(bool nightMode)
    {
        HPrefs.SetValue(HPrefs.KEY_NIGHT_MODE, nightMode);
    }
}
