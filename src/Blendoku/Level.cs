/*
 * Represents one tile of a level. It converts the tile to and from a comma-separated record
 * holding, in fixed order, the index, x, y, clone index, color and a 1/0 show flag. filledColor is
 * never written or read.
 */
namespace Blendoku
{
    public class Level
    {
        public int x;
        public int y;
        public int index;
        public bool defaultShow;
        public int cloneIndex = -1;
        public string color = string.Empty;
        public string filledColor;

        public Level()
        {
        }

        public static Level ParseData(string data)
        {
            Level level = new Level();
            // A record needs at least six fields, and the color must contain no comma because the
            // record is split on commas.
            string[] levels = data.Split(","[0]);
            level.index = int.Parse(levels[0]);
            level.x = int.Parse(levels[1]);
            level.y = int.Parse(levels[2]);
            level.cloneIndex = int.Parse(levels[3]);
            level.color = levels[4];
            // Only the exact text "1" marks the tile as shown by default. Any other value leaves
            // it hidden.
            if (levels[5] == "1")
            {
                level.defaultShow = true;
            }
            else
            {
                level.defaultShow = false;
            }
            return level;
        }

        public static string SerializeData(Level data)
        {
            string s = string.Empty;
            s = s + data.index + ",";
            s = s + data.x + ",";
            s = s + data.y + ",";
            s = s + data.cloneIndex + ",";
            s = s + data.color + ",";
            // For example, index 3 at (1, 2) with clone index -1, color "FF0000" and the show flag
            // set gives "3,1,2,-1,FF0000,1".
            s = s + defalutShowStr(data.defaultShow);
            return s;
        }

        private static string defalutShowStr(bool show)
        {
            if (show) { return "1"; }
            return "0";
        }
    }
}
