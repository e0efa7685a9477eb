/*
 * Names the PlayerPrefs keys the game saves under and wraps PlayerPrefs in typed generic
 * accessors. SetValue picks the storage slot from the runtime type of the value. GetValue picks it
 * from the requested T, so a read must ask for the same type that was written. Bool values go into
 * the int slot as 1 or 0, and long values go into the float slot. Any other type is stored as a
 * JSON string through JsonHelper.
 */
using System;
using UnityEngine;
using System.Text;

public sealed class HPrefs
{
    /// <summary>
    /// 游戏数据
    /// </summary>
    public const string KEY_GAMEDATA = "PUZZLEBOX_GAMEDATA";
    /// <summary>
    /// 游戏数据
    /// </summary>
    public const string KEY_GAME_PLAYTIME = "PUZZLEBOX_GAMEDATA_PLAYTIME";
    /// <summary>
    /// Rate us
    /// </summary>
    public const string KEY_RATE_US = "PUZZLEBOX_RATE_US";
    /// <summary>
    /// 是否充值用户
    /// </summary>
    public const string KEY_IS_RECHARGE_USER = "PUZZLEBOX_IS_RECHARGE_USER";
    /// <summary>
    /// 是否金币提示类型的用户
    /// </summary>
    public const string KEY_IS_COINTIP_USER = "PUZZLEBOX_IS_COINTIP_USER";
    /// <summary>
    /// 领取免费金币
    /// </summary>
    public const string KEY_LAST_GOT_TIMEREWARD = "PUZZLEBOX_LAST_GOT_TIMEREWARD";
    /// <summary>
    /// 音效设置
    /// </summary>
    public const string KEY_SOUND_EFFECT = "PUZZLEBOX_SOUND_EFFECT";
    /// <summary>
    /// 购买NOAD
    /// </summary>
    public const string KEY_NO_AD_BOUGHT = "PUZZLEBOX_NO_AD_BOUGHT";
    /// <summary>
    /// 广告观看天数
    /// </summary>
    public const string KEY_VIDEO_AD_DAY = "PUZZLEBOX_VIDEO_AD_DAY";
    /// <summary>
    /// 广告观看次数
    /// </summary>
    public const string KEY_VIDEO_AD_COUNT = "PUZZLEBOX_VIDEO_AD_COUNT";
    /// <summary>
    /// 广告成功观看次数
    /// </summary>
    public const string KEY_VIDEO_AD_WATCH_COUNT = "PUZZLEBOX_VIDEO_AD_WATCH_COUNT";

    /// <summary>
    /// 数字新手引导关卡
    /// </summary>
    public const string KEY_NUMBER_GUIDE_LEVEL = "PUZZLEBOX_NUMBER_GUIDE_LEVEL";

    /// <summary>
    /// 任务数据
    /// </summary>
    public const string KEY_TASK_DATA = "PUZZLEBOX_TASK_DATA";

    /// <summary>
    /// 赠送体验金后，体验金试玩升级关卡需要达到的星级
    /// </summary>
    public const string KEY_TASK_LEVELUP_STAR = "KEY_TASK_LEVELUP_STAR";

    /// <summary>
    /// 赠送体验金后，体验金试玩通关关卡需要达到的星级
    /// </summary>
    public const string KEY_TASK_LEVELCOMPLETE_STAR = "KEY_TASK_LEVELCOMPLETE_STAR";

    /// <summary>
    /// 任务奖励领取的进度
    /// </summary>
    public const string KEY_MISSION_CLICKED = "KEY_MISSION_CLICKED";
    /// <summary>
    /// 任务扩充的荣耀数量
    /// </summary>
    public const string KEY_HONOR_CLICKED = "KEY_HONOR_CLICKED";

    /// <summary>
    /// 通知开关
    /// </summary>
    public const string KEY_NOTIFICATION_SWITCH = "PUZZLEBOX_NOTIFICATION_SWITCH";

    /// <summary>
    /// The stored key is the string value, not the constant's name. Values mix a PUZZLEBOX_ prefix
    /// with bare names, and changing any value leaves data saved under the old key unreachable.
    /// </summary>
    public const string KEY_LAST_DISCOUNTVIEW_SHOWTIME = "PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME";

    public const string KEY_LAST_PROMOTION_SHOWTIME = "PUZZLEBOX_LAST_PROMOTION_SHOWTIME";
    public const string KEY_TODAY_ONLINETIME = "PUZZLEBOX_TODAY_ONLINETIME";
    public const string KEY_TODAY_ONLINEMOMENT = "PUZZLEBOX_TODAY_ONLINEMOMENT";

    /// <summary>
    /// 打点新手引导关卡
    /// </summary>
    public const string KEY_DOTLINE_GUIDE_LEVEL_MODE = "KEY_DOTLINE_GUIDE_LEVEL_MODE";
    public const string KEY_DOTLINE_GUIDE_LEVEL_DONE = "KEY_DOTLINE_GUIDE_LEVEL_DONE";
    /// <summary>
    /// 活动数据
    /// </summary>
    public const string KEY_PLAYER_ACTIVEDATA = "PUZZLEBOX_PLAYER_ACTIVEDATA";

    /// <summary>
    /// 新手引导记录
    /// </summary>
    public const string KEY_BLENDOKU_GUIDE_RECORD = "KEY_BLENDOKU_GUIDE_RECORD";

    /// <summary>
    /// 新游戏展示
    /// </summary>
    public const string KEY_NEW_GAME_SHOWN = "PUZZLEBOX_NEW_GAME_SHOWN";
    /// <summary>
    /// 游戏锁数据 
    /// </summary>
    public const string KEY_GAME_LOCK_DATA = "KEY_GAME_LOCK_DATA";
    /// <summary>
    /// 临时解锁的游戏
    /// </summary>
    public const string KEY_GAME_TEMP_UNLOCK_GAME_DATA = "KEY_GAME_TEMP_UNLOCK_GAME_DATA";
    /// <summary>
    /// 临时解锁的节
    /// </summary>
    public const string KEY_GAME_TEMP_UNLOCK_SECTION_DATA = "KEY_GAME_TEMP_UNLOCK_SECTION_DATA";
    /// <summary>
    /// 数解HINT使用的次数
    /// </summary>
    public const string KEY_BLENDOKU_HINT_SHOW_TIMES = "KEY_BLENDOKU_HINT_SHOW_TIMES";

    /// <summary>
    /// 启动的时候出现的对话框是否滞后显示
    /// </summary>
    public const string KEY_DELAY_DIALOG_DISPLAY = "KEY_DELAY_DIALOG_DISPLAY";

    /// <summary>
    /// 登录后需要显示红点提示
    /// </summary>
    public const string KEY_NEED_RED_DOT = "KEY_NEED_RED_DOT";

    /// <summary>
    /// 当前暂停过的节
    /// </summary>
    public const string KEY_PAUSE_SECTION = "KEY_PAUSE_SECTION";

    /// <summary>
    /// 未完成的好友请求
    /// </summary>
    public const string KEY_PAUSE_ASK_FRIEND = "KEY_PAUSE_ASK_FRIEND";
    /// <summary>
    /// 上次进入的节
    /// </summary>
    public const string KEY_LAST_PLAY_SECTION = "KEY_LAST_PLAY_SECTION";
    /// <summary>
    /// 上次已通关的关
    /// </summary>
    public const string KEY_LAST_PLAY_LEVEL = "KEY_LAST_PLAY_LEVEL";
    /// <summary>
    /// 夜间模式
    /// </summary>
    public const string KEY_NIGHT_MODE = "KEY_NIGHT_MODE";

    /// <summary>
    /// 保存值
    /// </summary>
    public static void SetValue<T>(string key, T value)
    {
        // The branch is chosen from the runtime type, not from T. For example, SetValue<object>(k,
        // 5) still stores an int. A null value throws here, because GetType is called on it.
        Type type = value.GetType();
        if (type == typeof(string))
        {
            PlayerPrefs.SetString(key, value.ToString());
        }
        else if (type == typeof(float))
        {
            PlayerPrefs.SetFloat(key, Convert.ToSingle(value));
        }
        else if (type == typeof(int))
        {
            PlayerPrefs.SetInt(key, Convert.ToInt32(value));
        }
        else if (type == typeof(long))
        {
            // Long values are written to the float slot, so the long branch of GetValue reads them
            // back with GetFloat.
            PlayerPrefs.SetFloat(key, Convert.ToSingle(value));
        }
        else if (type == typeof(bool))
        {
            // A bool is stored as an int, 1 for true and 0 for false, because PlayerPrefs has no
            // bool slot.
            PlayerPrefs.SetInt(key, Convert.ToInt32(value) > 0 ? 1 : 0);
        }
        else if (type != null)
        {
            // Any other non-null type, such as a class, list or enum, is written as a JSON string
            // and read back through the JSON branch of GetValue.
            PlayerPrefs.SetString(key, JsonHelper.SerializeObject(value));
        }
        else
        {
            LogUtil.LogError("key:" + key + " type:" + value.GetType());
        }

    }

    /// <summary>
    /// 获取值
    /// </summary>
    public static T GetValue<T>(string key)
    {
        // Dispatch uses the requested type. Reading an int key as a float, for example, consults
        // the float slot and gets PlayerPrefs' default for that slot.
        Type type = typeof(T);
        if (type == typeof(string))
        {
            // A missing key yields an empty string, not null.
            return (T)Convert.ChangeType(PlayerPrefs.GetString(key, string.Empty), type);
        }
        else if (type == typeof(float))
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetFloat(key, 0f), type);
        }
        else if (type == typeof(int))
        {
            // A missing key yields 0.
            return (T)Convert.ChangeType(PlayerPrefs.GetInt(key), type);
        }
        else if (type == typeof(bool))
        {
            // Any stored int greater than 0 reads as true. A missing key reads as false.
            return (T)Convert.ChangeType(PlayerPrefs.GetInt(key) > 0, type);
        }
        else if (type == typeof(long))
        {
            var getfloat = PlayerPrefs.GetFloat(key);
            return (T)Convert.ChangeType(getfloat, type);
        }
        else if (type != null)
        {
            // A missing key or an empty stored string returns default(T), which is null for
            // reference types, instead of calling the deserializer.
            var value = PlayerPrefs.GetString(key, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }
            return JsonHelper.DeserializeObject<T>(value);
        }
        return default(T);

    }

    /// <summary>
    /// The caller's default is used only when the key is absent. A key that exists but holds an
    /// empty JSON string still returns default(T), not defaultValue.
    /// </summary>
    public static T GetValue<T>(string key, T defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        return GetValue<T>(key);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
