/// <summary>
/// The languages of the string tables; a value's name is the language key of localized config
/// names and the table's file name under Resources/language.
/// </summary>
public enum enLanguage
{
    en,
    zh,
}
