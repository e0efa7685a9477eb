/*
 * Keeps the set of section file names bundled as a Resources text asset, so callers can check
 * whether a URL's file ships with the app. Initialize loads the '|'-separated list once, and Save
 * writes a new list from a games response into the Resources folder under the project's data path.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelvavik;
using System.IO;
using System;
using System.Text;

public class InnerSectionFileList
{
    private static readonly string FILE_NAME = "sections";
    private static readonly string RES_FULL_NAME = "sections.bytes";

    /// <summary>
    /// Resolves to Assets/Resources/sections.bytes, the file Resources.Load finds under the name
    /// "sections".
    /// </summary>
    public static readonly string EDITRO_RES_FULL_NAME = Path.Combine(Path.Combine(Application.dataPath, "Resources"), RES_FULL_NAME);

    private bool isInitialized = false;

    HashSet<string> resSectionList = new HashSet<string>();

    public InnerSectionFileList Initialize()
    {
        // Later calls return early, so the asset is read only once.
        if (isInitialized)
        {
            return this;
        }

        TextAsset text = Resources.Load<TextAsset>(FILE_NAME);
        // A missing asset leaves the set empty but still marks it initialized.
        if (text)
        {
            // Empty entries are dropped, which absorbs the trailing '|' that Save writes.
            var arr = text.text.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in arr)
            {
                resSectionList.Add(item);
            }
        }
        isInitialized = true;
        return this;
    }

    public HashSet<string> GetResSection()
    {
        return resSectionList;
    }

    public bool ExitsFile(string url)
    {
        // Only the file name is compared, so the same name under any host or folder matches.
        if (resSectionList.Contains(PathHelper.GetFileNameFromUrl(url)))
        {
            return true;
        }
        return false;
    }

    public void Save(ResponseGames games)
    {
        // Nothing is written for a null or empty response.
        if (games != null && games.games != null && games.games.Count > 0)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in games.games)
            {
                foreach (var section in item.Sections)
                {
                    string name = PathHelper.GetFileNameFromUrl(section.Url);
                    // Each name is followed by '|'; for example, two sections give "a.png|b.png|".
                    // The in-memory set is not updated by this write.
                    sb.Append(name + "|");
                }
            }
            File.WriteAllText(EDITRO_RES_FULL_NAME, sb.ToString());
        }
    }
}
