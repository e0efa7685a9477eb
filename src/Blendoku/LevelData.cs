/*
 * Holds a whole level: a game type, an item size and a list of tiles. It converts these to and
 * from one string of the form type|size|tile;tile, where each tile uses Level's comma format. The
 * getters and setters expose the three fields directly.
 */
using System;
using System.Collections.Generic;

namespace Blendoku
{
    public class LevelData
    {
        private int gameType;
        private int itemSize;

        private List<Level> levelList = new List<Level>();

        public LevelData()
        {
        }

        public static LevelData ParseData(string data)
        {
            LevelData levelData = new LevelData();
            // The string is split on '|' first, so it needs at least three sections, and no tile
            // text may contain '|' or ';'.
            string[] levels = data.Split("|"[0]);
            levelData.gameType = int.Parse(levels[0]);
            levelData.itemSize = int.Parse(levels[1]);
            // An empty tile section means the level list is empty.
            string[] _levels = levels[2].Length == 0 ? new string[0] : levels[2].Split(";"[0]);
            for (int i = 0; i < _levels.Length; i++)
            {
                levelData.levelList.Add(Level.ParseData(_levels[i]));
            }
            return levelData;
        }

        public static string SerializeData(LevelData levelData)
        {
            string s = string.Empty;
            s = levelData.gameType + "|";
            s = s + levelData.itemSize + "|";
            for (int i = 0; i < levelData.levelList.Count; i++)
            {
                Level level = levelData.levelList[i];
                // A separator is placed only between tiles. An empty list therefore serializes as
                // "type|size|", which ParseData reads back as an empty list.
                if (i != 0) { s = s + ";"; }
                s = s + Level.SerializeData(level);
            }
            return s;
        }

        public int getType()
        {
            return this.gameType;
        }

        public void setType(int type)
        {
            this.gameType = type;
        }

        public int getItemSize()
        {
            return this.itemSize;
        }

        public void setItemSize(int size)
        {
            this.itemSize = size;
        }

        public List<Level> getLevelList()
        {
            // This returns the stored list itself, not a copy, so a caller's edits change this
            // level.
            return this.levelList;
        }

        public void setLevelList(List<Level> llist)
        {
            this.levelList = llist;
        }
    }
}
