/*
 * Static helpers that convert board data to and from compact serializable forms: points packed
 * into ints, colors mapped to palette indexes, and whole levels compressed into a digit string of
 * cell color indexes plus "colorIndex,pointIndex" hint strings. CompressKamiLevel and
 * DecompressKamiLevel form a pair, and both depend on the same palette from the game's configs and
 * on the game's column-major point indexing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


namespace Kami
{
    public class GameUtils
    {
        /// <summary>
        /// Each coordinate gets 9 bits, so only values 0 to 511 survive packing.
        /// </summary>
        private const int COMBINE_SHIFT = 9; // 2^9 = 512
        private const int COMBINE_MASK = 511;

        public static int CombinePointToInt(int x, int y)
        {
            // Example: (3, 7) packs to 3 << 9 | 7 = 1543; larger or negative inputs keep only
            // their low 9 bits.
            return ((x & COMBINE_MASK) << COMBINE_SHIFT | (y & COMBINE_MASK));
        }

        public static Point SplitIntToPoint(int value)
        {
            // Unpacks 1543 back to (3, 7).
            int x = ((value >> COMBINE_SHIFT) & COMBINE_MASK);
            int y = value & COMBINE_MASK;
            return new Point(x, y);
        }

        /// <summary>
        /// Builds a palette index with the holder color at 0, followed by each color's first
        /// occurrence in config order; duplicates are skipped, so Add never meets a repeated key.
        /// </summary>
        public static Dictionary<Color, int> GenerateColorDict(KamiConfigs kamiConfig)
        {
            Dictionary<Color, int> dict = new Dictionary<Color, int>();
            List<Color> colorList = new List<Color>();
            colorList.Add(kamiConfig.holderColor);
            foreach (var item in kamiConfig.colorArrays)
            {
                // array order can not be changed!
                var array = item.GetAsArray(); 
                for (int i = 0; i < array.Length; i++)
                {
                    if (!colorList.Contains(array[i]))
                    {
                        colorList.Add(array[i]);
                    }
                }
            }

            for (int i = 0; i < colorList.Count; i++)
            {
                dict.Add(colorList[i], i);
            }

            return dict;
        }

        // 转换到KamiHint
        public static KamiHint UserStepToHint(KamiUserStep userStep, BaseKamiGame kamiGame, List<Color> colorList)
        {
            // IndexOf returns -1 when the step's color is not in the list.
            int colorIndex = colorList.IndexOf(userStep.color);
            int pointInt = kamiGame.PointToIndex(userStep.point);
            var hint = new KamiHint();
            hint.ci = colorIndex;
            hint.pi = pointInt;
            return hint;
        }

        // 转换到KamiUserStep
        public static KamiUserStep HintToUserStep(KamiHint hint, BaseKamiGame kamiGame, List<Color> colorList)
        {
            Color color = colorList[hint.ci];
            Point point = kamiGame.IndexToPoint(hint.pi);
            var userStep = new KamiUserStep() { color = color, point = point };
            return userStep;
        }

        public static List<int> ColorListToIndexList(List<Color> itemColors, List<Color> colorList)
        {
            List<int> indexList = new List<int>(itemColors.Count);
            for (int i = 0; i < itemColors.Count; i++)
            {
                // A color missing from the palette becomes -1.
                indexList.Add(colorList.IndexOf(itemColors[i]));
            }

            return indexList;
        }

        public static List<Color> IndexListToColorList(List<int> colorIndexList, List<Color> colorList)
        {
            List<Color> colors = new List<Color>(colorIndexList.Count);
            for (int i = 0; i < colorIndexList.Count; i++)
            {
                colors.Add(colorList[colorIndexList[i]]);
            }

            return colors;
        }

        /// <summary>
        /// Writes values with no separator and the decoder reads one character per value, so only
        /// values 0 to 9 round-trip; e.g. [0, 3, 12] becomes "0312" and decodes as [0, 3, 1, 2].
        /// </summary>
        public static string IntListToStringNoExtra(List<int> list)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                stringBuilder.Append(list[i]);
            }

            return stringBuilder.ToString();
        }

        public static List<int> StringToIntListNoExtra(string str)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < str.Length; i++)
            {
                // Char.GetNumericValue returns -1 for non-digit characters.
                list.Add((int)Char.GetNumericValue(str[i]));
            }

            return list;
        }

        public static string[] HintArrayToStringArray(KamiHint[] hints)
        {
            string[] strs = new string[hints.Length];
            for (int i = 0; i < hints.Length; i++)
            {
                strs[i] = CompressHintToString(hints[i]);
            }

            return strs;
        }

        public static string CompressHintToString(KamiHint hint)
        {
            // Example: ci 2 and pi 63 give "2,63".
            return string.Format("{0},{1}", hint.ci, hint.pi);
        }

        public static KamiHint DecompressStringToHint(string hintStr)
        {
            // Expects at least two comma-separated parts, in the order CompressHintToString writes
            // them.
            var split = hintStr.Split(',');
            int colorIndex = split[0].ToInt32();
            int pointIndex = split[1].ToInt32();
            var hint = new KamiHint();
            hint.ci = colorIndex;
            hint.pi = pointIndex;
            return hint;
        }

        /// <summary>
        /// 压缩关卡
        /// </summary>
        /// <param name="kamiLevel"></param>
        /// <param name="kamiGame"></param>
        /// <returns></returns>
        public static KamiLevelZip CompressKamiLevel(KamiLevel kamiLevel, BaseKamiGame kamiGame)
        {
            // Palette for the level's color array with the holder included; decompression must use
            // the same colorArrayIndex to map indexes back to the same colors.
            var colorList = kamiGame.kamiConfigs.GetColorListWithHolder(kamiLevel.colorArrayIndex);
            var colorIndexList = ColorListToIndexList(kamiLevel.itemColors, colorList);
            var colorString = IntListToStringNoExtra(colorIndexList);

            // user step
            var hints = kamiLevel.userSteps.ConvertAll((s) =>
            {
                var hint = UserStepToHint(s, kamiGame, colorList);
                return CompressHintToString(hint);
            });

            var kamiLevelZip = new KamiLevelZip() { h = hints, cs = colorString, ci = kamiLevel.colorArrayIndex };
            return kamiLevelZip;
        }

        /// <summary>
        /// 解压关卡
        /// </summary>
        /// <param name="kamiGame"></param>
        /// <returns></returns>
        public static KamiLevel DecompressKamiLevel(KamiLevelZip kamiLevelZip, BaseKamiGame kamiGame)
        {
            // A null zip gives a null level.
            if (kamiLevelZip == null)
            {
                return null;
            }

            KamiLevel kamiLevel = new KamiLevel()
            {
                colorArrayIndex = kamiLevelZip.ci
            };

            // color index
            var colorList = kamiGame.kamiConfigs.GetColorListWithHolder(kamiLevelZip.ci);
            var colorIndexList = StringToIntListNoExtra(kamiLevelZip.cs);
            var colors = IndexListToColorList(colorIndexList, colorList);
            kamiLevel.itemColors = colors;

            // user step
            var steps = kamiLevelZip.h.ConvertAll((s) =>
            {
                var hint = DecompressStringToHint(s);
                return HintToUserStep(hint, kamiGame, colorList);
            });
            kamiLevel.userSteps = steps;

            return kamiLevel;
        }
    }
}
