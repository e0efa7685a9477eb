/*
 * Keeps the preview tool's saved levels both in memory and in a JSON file under
 * Application.persistentDataPath. Start loads the file, creating the folder and an empty file when
 * they are missing, and begins with an empty list when the text is empty. Every append or delete
 * rewrites the whole file. NumberLinkLevelList wraps the list because JsonUtility serializes only
 * an object at the top level.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace NumberLink
{
    public class NumberLinkLevelList
    {
        public List<NumberLink.NumberLinkLevel> list;
    }

    public class NumberLinkLevelHelper : MonoBehaviour
    {
        /// <summary>
        /// This stays null until Start has run, so every other method depends on Start having
        /// completed.
        /// </summary>
        private NumberLinkLevelList levelList;
        private string levelFileName;

        private void Start()
        {
            string path = Application.persistentDataPath;
            levelFileName = System.IO.Path.Combine(path, "NumberLink_levels/NumberLink_section_.json");

            string configJson = null;
            if (File.Exists(levelFileName))
            {
                configJson = File.ReadAllText(levelFileName);
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(levelFileName));
                FileStream fileStream = File.Create(levelFileName);
                fileStream.Close();
            }

            LogUtil.Log("levelFileName:" + levelFileName);
            if (!string.IsNullOrEmpty(configJson))
            {
                levelList = JsonUtility.FromJson<NumberLinkLevelList>(configJson);
            }
            else
            {
                levelList = new NumberLinkLevelList { list = new List<NumberLink.NumberLinkLevel>() };
            }
        }

        public void AppendLevelData(NumberLink.NumberLinkLevel level)
        {
            levelList.list.Add(level);
            SaveLevelData();
        }

        public void SaveLevelData()
        {
            string json = JsonUtility.ToJson(levelList);
            File.WriteAllText(levelFileName, json);
        }

        public void DeleteLevel(int index)
        {
            // The index must lie in 0..Count-1. RemoveAt shifts later levels down by one before
            // the file is rewritten.
            levelList.list.RemoveAt(index);
            SaveLevelData();
        }

        public int GetLevelCount()
        {
            return levelList.list.Count;
        }

        public System.Collections.Generic.List<NumberLink.NumberLinkLevel> GetLevelList()
        {
            // Returns the live list, not a copy, so callers can reorder it in place and then call
            // SaveLevelData to persist the change.
            return levelList.list;
        }

        public NumberLink.NumberLinkLevel GetLevelData(int index)
        {
            return levelList.list[index];
        }
    }
}
