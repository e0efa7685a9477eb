/// <summary>
/// Names of the languages as shown to the player.
/// </summary>
public static class Localization
{
    public static string GetLoacalDisplayName(enLanguage language)
    {
        switch (language)
        {
            case enLanguage.zh:
                return "简体中文";
            default:
                return "English";
        }
    }
}
