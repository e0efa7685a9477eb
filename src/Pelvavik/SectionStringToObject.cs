namespace Pelvavik
{
    /// <summary>
    /// Parses the decrypted text of a section into the game's chapter object; GameConfig.GetSectionObject
    /// calls it once per section and caches the result.
    /// </summary>
    public delegate object SectionStringToObject(string sectionStr);
}
