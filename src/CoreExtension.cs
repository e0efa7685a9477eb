/*
 * Static extension helpers for string parsing, a reward-string format, dictionary lookups with
 * fallbacks, ring-index arithmetic over lists, and time and colour conversions. SplitReward splits
 * reward strings such as "coin100" into a letter type and a numeric value. The icon and
 * description methods switch on that type, take icon names from LocalGlobalSetting dictionaries
 * through TryGet, and take coin tiers from ServerConfig. Most failures are logged through LogUtil
 * and turned into sentinel values rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 扩展类
/// </summary>
public static class CoreExtension {
    
    /// <summary>
    /// 字符串转int
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int ToInt32(this string str)
    {
        // TryParse overwrites this with 0 on failure, so a bad or overflowing string returns 0
        // after logging, not -1.
        int value = -1;
        if (!int.TryParse(str, out value))
        {
            LogUtil.LogError("toInt32 error:" + str);
        }
        return value;
    }



	/// <summary>
	/// Each item is written with its ToString, and the separator goes only between items: {1,2,3}
	/// with "," gives "1,2,3". Null or empty gives an empty string.
	/// </summary>
	public static string Join(this System.Collections.ICollection collection, string splitChar) {
		if (collection == null || collection.Count <= 0) {
			return "";
		}

		StringBuilder builder = new StringBuilder();
		int maxIndex = collection.Count - 1;
		int i = 0;
		foreach (var item in collection) {
			builder.Append (item);
			if (i < maxIndex) {
				builder.Append (splitChar);
			}
			i++;
		}

		return builder.ToString ();
	}

    /// <summary>
    /// 1,2  1，2 分割
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string[] ConfigSplit(this string str)
    {
        // Splits on both the ASCII comma and the full-width comma and drops empty pieces, so
        // "1,,2，3" gives three entries.
        if (string.IsNullOrEmpty(str))
            return new string[]{};
        return str.Split(new char[]{ ',', '，'},StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// 判断两个Array长度是否相同且大于0
    /// </summary>
    /// <param name="array1"></param>
    /// <param name="array2"></param>
    /// <returns></returns>
    public static bool CheckLength(this Array array1, Array array2)
    {
        // Returns false when either array is empty, even if both are empty.
        return array1.Length > 0 && array2.Length > 0 && array1.Length == array2.Length;
    }

    /// <summary>
    /// 拆分奖励资源串
    /// </summary>
    /// <param name="rewardStr"></param>
    /// <param name="strType"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool SplitReward(this string rewardStr, out string strType, out int value)
    {
        // The type is the first run of ASCII letters and the value is the first run of digits
        // anywhere in the string. "coin100" gives coin and 100, and "xp" alone gives xp and -1 but
        // still succeeds. Only a string with no letters fails, leaving "unKnown" and -1.
        var regex1 = new Regex("[a-zA-Z]+");
        var m = regex1.Match(rewardStr);
        bool bSucceed = false;
        strType = "unKnown";
        value = -1;
        
        if (m.Success)
        {
            var type = m.Value;
            var regex2 = new Regex("[0-9]+");//正整数

            m = regex2.Match(rewardStr);
            if (m.Success)
            {
                value = m.Value.ToInt32();
            }

            bSucceed = true;
            strType = type;
        }
        else
        {
            LogUtil.LogError("UnKnown rewards:" + rewardStr);
            bSucceed = false;
        }
        return bSucceed;
    }

    //是否为OneMore
    public static bool IsOneMoreReward(this string rewardStr)
    {
        return rewardStr.StartsWith("oneMore");
    }

    public static bool HasCoin(this string rewardStr)
    {
        // oneMore rewards count as carrying coins, matching the "OneMore & N coins" description
        // below.
        return rewardStr.StartsWith("coin") || rewardStr.IsOneMoreReward();
    }

    public static bool IsXp(this string rewardStr)
    {
        return rewardStr.StartsWith("xp");
    }

    /// <summary>
    /// 根据奖励串获取显示Ico
    /// </summary>
    /// <param name="rewardStr"></param>
    /// <returns></returns>
    public static string GetRewardIco (this string rewardStr, bool newPlayer = false)
    {
        string strType;
        int value = -1;
        string strIco = string.Empty;
        if (rewardStr.SplitReward (out strType, out value)) {
            switch (strType) {
            case "coin":
                    // New players have just two coin icons: coin3 when the server config reports
                    // this amount as the last coin step, otherwise coin0. The chosen key is then
                    // resolved through UIRewardsIco.
                    if (newPlayer)
                    {
                        if (MonoSingleton<ServerConfig>.GetInstance().ServerData.newPlayerReward.IsLastCoinIndex(value))
                        {
                            strIco = "coin3";
                        }
                        else
                        {
                            strIco = "coin0";
                        }
                        strIco = LocalGlobalSetting.UIRewardsIco.TryGet(strIco);
                    }
                    else
                    {
                        // Timed rewards map the amount to a step index and fold it into three icon
                        // tiers. Index 0 gives coin0, 1 or 2 give coin1, and 3 and above give
                        // coin2, so index 4 picks coin2. A negative index leaves the icon empty.
                        int strCoinIndex = MonoSingleton<ServerConfig>.GetInstance().ServerData.timedReward.GetCoinIndex(value);
                        if (strCoinIndex >= 0)
                        {
                            int index = 0;
                            if(strCoinIndex == 0)
                            {
                                index = 0;
                            }
                            else if(strCoinIndex > 0 && strCoinIndex < 3)
                            {
                                index = 1;
                            }
                            else 
                            {
                                index = 2;
                            }
                            strIco = LocalGlobalSetting.UIRewardsIco.TryGet("coin" + index);
                        }
                    }
                    break;
                case "xp":
                case "halfOff":
                case "oneMore":
                    strIco = LocalGlobalSetting.UIRewardsIco.TryGet(strType);
                    break;
                // An unknown type logs and returns an empty string. A failed split skips the
                // switch and also returns empty.
                default:
                    LogUtil.LogError("UnKnown reward type:" + strType);
                    break;
                }
        }

        return strIco;
    }

    /// <summary>
    /// 根据奖励串获取显示Ico
    /// </summary>
    /// <param name="rewardStr"></param>
    /// <returns></returns>
    public static string GetRewardBigIco (this string rewardStr, bool newPlayer = false)
    {
        string strType;
        int value = -1;
        string strIco = string.Empty;
        if (rewardStr.SplitReward (out strType, out value)) {
            // Only xp, halfOff and oneMore have big icons. Coin strings fall to the default branch
            // and return empty with an error log.
            switch (strType) {
            case "xp":
            case "halfOff":
            case "oneMore":
                strIco = LocalGlobalSetting.UIRewardsBigIco.TryGet(strType);
                break;
            default:
                LogUtil.LogError("UnKnown reward type:" + strType);
                break;
            }
        }

        return strIco;
    }

    /// <summary>
    /// 根据奖励串获取奖励描述
    /// </summary>
    /// <param name="rewardStr"></param>
    /// <returns></returns>
    public static string GetRewardDesc(this string rewardStr)
    {
        string strType;
        int value = -1;
        string desc = string.Empty;
        if (rewardStr.SplitReward(out strType, out value))
        {
            switch (strType)
            {
                case "coin":
                    // The digit run is the amount: "coin50" gives "50 " followed by the localized
                    // coins word.
                    desc = string.Format("{0} {1}", value, MultiUtils.GetString("str_coins"));
                    break;
                case "xp":
                    desc = string.Format("{0} xp", value);
                    break;
                case "halfOff":
                    desc = MultiUtils.GetString("str_hint50off");
                    break;
                case "oneMore":
                    // The number in a oneMore string is shown as its coin amount.
                    desc = string.Format("OneMore & {0} coins", value);
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + strType);
                    break;
            }
        }

        return desc;
    }

    /// <summary>
    /// Parses like GetRewardDesc, but coins show only the number and halfOff uses a different
    /// localization key.
    /// </summary>
    public static string GetRewardDescForNewPlayer(this string rewardStr)
    {
        string strType;
        int value = -1;
        string desc = string.Empty;
        if (rewardStr.SplitReward(out strType, out value))
        {
            switch (strType)
            {
                case "coin":
                    desc = string.Format("{0}", value);
                    break;
                case "xp":
                    desc = string.Format("{0} xp", value);
                    break;
                case "halfOff":
                    desc = MultiUtils.GetString("str_50off");
                    break;
                case "oneMore":
                    desc = string.Format("OneMore & {0} coins", value);
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + strType);
                    break;
            }
        }

        return desc;
    }


}

public static class DictionaryExtension
{
    
    /// <summary>
    /// 相当于 add 只不过只有key不存在字典中才添加
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <typeparam name="TK"></typeparam>
    /// <typeparam name="TV"></typeparam>
    public static void TryAdd<TK, TV>(this Dictionary<TK, TV> dictionary, TK key, TV value)
    {
        // The first value wins: an existing key is left unchanged and no exception is raised.
        if (!dictionary.ContainsKey(key))
        {
            dictionary.Add(key, value);
        }
    }
        
    /// <summary>
    /// 获得值(String Code)
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="key"></param>
    /// <typeparam name="TK"></typeparam>
    /// <typeparam name="TV"></typeparam>
    /// <returns></returns>
    public static TV TryGet<TK, TV>(this Dictionary<TK, TV> dictionary, TK key)
    {
        // A missing key gives default(TV), which is null for reference types and 0 for numbers.
        // Callers therefore cannot tell a stored default from an absent key.
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        return default (TV);
    }
        
    /// <summary>
    /// A missing key gets a new TV from its parameterless constructor, which is stored before
    /// returning, so later calls return the same object.
    /// </summary>
    public static TV TryGetInstance<TK, TV>(this Dictionary<TK, TV> dictionary, TK key)
    {
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        TV result = Activator.CreateInstance<TV>();
        dictionary.Add(key,result);
        return result;
    }

    /// <summary>
    /// 获得值(Enum)
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue">默认值</param>
    /// <typeparam name="TK"></typeparam>
    /// <typeparam name="TV"></typeparam>
    /// <returns></returns>
    public static TV TryGet<TK, TV>(this Dictionary<TK, TV> dictionary, TK key, TV defaultValue)
    {
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        return defaultValue;
    }    
    
}

/// <summary>
/// Url Helper， 非必要情况请不要更改！！！
/// </summary>
public static class UrlHelper
{
    /// <summary>
    /// 获取资源下一个跳转index
    /// </summary>
    public static int GetNextIndex<T>(this List<T> input, T value)
    {
        // IndexOf is -1 for a value not in the list, so that case returns 0. The last index also
        // wraps to 0, so in a three-item list the value at index 2 gives 0.
        int index = input.IndexOf(value);
        index++;
        if (index >= input.Count)
        {
            index = 0;
        }

        return index;
    }

    public static int GetNextIndex<T>(this List<T> input, int currentIndex)
    {
        // Only the upper end wraps: any currentIndex at or past the last index yields 0.
        int index = currentIndex;
        index++;
        if (index >= input.Count)
        {
            index = 0;
        }

        return index;
    }

    public static int GetCursorCount(this ICollection collection, int from, int to)
    {
        // Forward distance on a ring of Count slots. From 3 to 1 with five items is 5 - 3 + 1 = 3
        // steps; from equal to to gives 0.
        int maxIndex = collection.Count;
        if (from <= to)
        {
            return to - from;
        }

        return maxIndex - from + to;
    }

    /// <summary>
    /// Lists the indices visited from from up to, but not including, to, wrapping past the end:
    /// with five items, from 3 to 1 gives [3, 4, 0]. The array length comes from GetCursorCount, so
    /// both methods must agree on the wrap rule.
    /// </summary>
    public static int[] GetCursores(this ICollection collection, int from, int to)
    {
        int maxIndex = collection.Count;
        int[] result = new int[collection.GetCursorCount(from, to)];
        if (from <= to)//循环到列表结束
        {
            int inSertIndex = from;
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = inSertIndex;
                inSertIndex++;
            }
        }
        else
        {
            // The wrapped case fills from..Count-1 first, then 0..to-1 after them.
            int inSertIndex = 0;
            for (int i = from; i < maxIndex; i++)
            {
                result[inSertIndex] = i;
                inSertIndex++;
            }

            int afterIndex = 0;
            for (int i = 0; i < to; i++)
            {
                result[inSertIndex] = afterIndex;
                afterIndex++;
                inSertIndex++;
            }
        }

        return result;
    }
}

/// <summary>
/// 其他扩展方法
/// </summary>
public static class MiscExtension
{
    /// <summary>
    /// 转换为GameType
    /// </summary>
    /// <param name="gameType"></param>
    /// <returns></returns>
    public static GameType ToGameType(this string gameType)
    {
        // Enum.Parse is case-sensitive here and also accepts numeric strings. Null or unknown
        // names log and fall back to GameType.FLOW.
        try
        {
            return (GameType)Enum.Parse(typeof(GameType), gameType);
        }
        catch (Exception ex)
        {
            LogUtil.LogError("UnKnown game type:" + gameType + "   " + ex);
            return GameType.FLOW;
        }
    }
    public static string GetTimeSpanStr(this TimeSpan timeSpan)
    {
        // Uses the Hours component, not TotalHours, so whole days are dropped: 1 day 2:03:04
        // formats as "02:03:04".
        return string.Format("{0}:{1}:{2}", VampZero(timeSpan.Hours), VampZero(timeSpan.Minutes),VampZero(timeSpan.Seconds));
    }

    /// <summary>
    /// Pads to two digits. Negative components, which a negative TimeSpan produces, print as "00".
    /// </summary>
    private static string VampZero(int value)
    {
        if (value < 0)
        {
            return "00";
        }
        else if (value < 10)
        {
            return "0" + value;
        }
        else
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// 时间戳
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static long ToUnixTime(this DateTime date)
    {
        // 621355968000000000 is the tick count of 1970-01-01, the same epoch ToDateTime uses.
        // Dividing by 10,000,000 ticks per second truncates to whole seconds.
        var unix = (date.ToUniversalTime().Ticks - 621355968000000000) / 10000000;

        return unix;
    }

    public static DateTime ToDateTime(this long unix)
    {
        // The UTC moment is converted to local time, so the result is a local time.
        var currentTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var newTime = currentTime.AddSeconds(Convert.ToDouble(unix)).ToLocalTime();

        return newTime;
    }

    public static double GetToTatalDays(this DateTime d2, DateTime d1)
    {
        // Across years this is the exact fractional span, and a d1 in a later year gives 0. Within
        // one year it is the difference of day numbers, which ignores time of day and can be
        // negative. Example: 1 March 10:00 minus 28 February 23:00 in a non-leap year gives 60 -
        // 59 = 1.
        if (d2.Year - d1.Year > 0)
        {
            return (d2 - d1).TotalDays;
        }
        else if(d2.Year - d1.Year < 0)
        {
            return 0;
        }
        else 
        {
            return d2.DayOfYear - d1.DayOfYear;
        }
    }

    /// <summary>
    /// 解析颜色串
    /// </summary>
    /// <param name="hexColor"></param>
    /// <returns></returns>
    public static Color parseColorStr(this string hexColor)
    {
       // Accepts the HTML colour forms that ColorUtility understands, such as "#RRGGBB",
       // "#RRGGBBAA" or colour names.
       Color c = default(Color);
       ColorUtility.TryParseHtmlString(hexColor, out c);
       return c;
    }
}
