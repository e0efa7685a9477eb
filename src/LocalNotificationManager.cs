/*
 * Schedules local push notifications from a fixed set of condition classes and cancels them when
 * the app returns to the foreground. Initialize builds one condition object per push name and
 * collects their ids, which clearNotifications uses to cancel. When the app loses focus with the
 * saved switch on, SetNotificationInfo lets each condition register itself while keeping two
 * pushes off the same moment. UpdateNoficication applies a changed switch value at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationManager : BaseMonoSingleton<LocalNotificationManager>
{
    /// <summary>
    /// Each type must derive from BaseNotificationCondition and have a parameterless constructor,
    /// since Initialize creates it through Activator.
    /// </summary>
    private Dictionary<string, Type> notifications = new Dictionary<string, Type>()
    {
        //定义推送的条件
        {"pushLevelUp", typeof(LevelUpNotification)}, //升级
        {"pushSectionPass", typeof(SectionWillPassNotification)}, //关卡接近达成
        {"pushNoCoin", typeof(NoCoinsNotification)}, //金币不足
        {"pushGiveUpGame", typeof(GiveUpGameNotification)}, //已弃玩
        {"pushMission", typeof(MissionHasCollectNotification)}, //任务达成
        {"pushNoActive", typeof(NotActiveTodayCondition)}//当日未登录
    };

    private Dictionary<string, BaseNotificationCondition> notificationConditions =
    new Dictionary<string, BaseNotificationCondition>();

    /// <summary>
    /// Ids of every created condition, used to cancel all of their scheduled notifications at once.
    /// </summary>
    private List<int> notificationIds = new List<int>();

    public Dictionary<string, BaseNotificationCondition> GetNotificationConditions()
    {
        // Returns the live dictionary, so a caller's changes affect later registration.
        return notificationConditions;
    }

    public override void Initialize()
    {
        HLocalNotification.Initialize(ClientVersion.IsTestClient);
        // Conditions are built only when none exist yet, so a repeated call only reinitializes the
        // notification backend.
        if (notificationConditions.Count <= 0)
        {
            foreach (var item in notifications)
            {
                try
                {
                    // A type that cannot be created or cast is logged and skipped, leaving no
                    // condition or id for it.
                    var com = (BaseNotificationCondition)Activator.CreateInstance(item.Value);
                    com.SetPushName(item.Key);
                    notificationConditions.TryAdd(item.Key, com);
                    notificationIds.Add(com.GetId());
                }
                catch (Exception e)
                {
                    LogUtil.LogError(e);
                }
            }
            // Removes anything still scheduled before new registrations are made.
            clearNotifications();
        }
    }

    /// <summary>
    /// 每次打开游戏都重新注册所有事件，在使用这些方法之前要先清除之前的所有notification
    /// </summary>
    private void ReisterNotifications()
    {
        // Maps each claimed push time to whether it repeats. A condition whose real push time is
        // already taken is skipped, so in dictionary order only one notification is registered per
        // moment.
        var dates = new Dictionary<DateTime, bool>();
        foreach (var item in notificationConditions)
        {
            var dateTime = item.Value.GetRealPushTime();
            if (!dates.ContainsKey(dateTime))
            {
                // RegisterNotification(false) reports whether the condition registered, and only
                // then is its time claimed.
                if (item.Value.RegisterNotification(false))
                {
                    dates.Add(item.Value.GetRealPushTime(), item.Value.IsRepeat());
                    if (!item.Value.IsRepeat())
                    {
                        // For a one-off push, another condition due at the same time of day is
                        // registered with true.
                        RegisterRepeatNotification(item.Value.GetId(), dateTime);
                    }
                }
            }
        }
    }

    private void RegisterRepeatNotification(int id, DateTime dateTime)
    {
        var noti = GetNoficicationByTime(id, dateTime);
        if (noti != null)
        {
            noti.Value.Value.RegisterNotification(true);
        }

    }

    private KeyValuePair<string, BaseNotificationCondition>? GetNoficicationByTime(int id, DateTime dateTime)
    {
        foreach (var item in notificationConditions)
        {
            var time = item.Value.GetPushTime();
            // A match must have a different id, be switched on, meet its condition, and have a
            // push time equal to dateTime in hour, minute and second; the first match in
            // dictionary order wins.
            if (id != item.Value.GetId() && item.Value.IsSwitchOn() && item.Value.CheckCondition() && isEqualMonent(item.Value.GetPushTime(), dateTime))
            {
                return item;
            }
        }
        return null;
    }

    private bool isEqualMonent(DateTime dt1, DateTime dt2)
    {
        // Dates and milliseconds are ignored, so 09:30:00 today and 09:30:00 tomorrow compare
        // equal.
        return dt1.Hour == dt2.Hour && dt1.Minute == dt2.Minute && dt1.Second == dt2.Second;
    }

    public void SetNotificationInfo()
    {
        // The switch counts as on when it was never saved.
        if (!HPrefs.GetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", true))
        {
            return;
        }
        ReisterNotifications();
    }

    private void initActiveUserNotification()
    {
        var config = MonoSingleton<ServerConfig>.GetInstance().ServerData.pushActiveUser;
        if (config == null || config.IsEnable == false)
        {
            return;
        }
        var today = DateTime.Today;
        var time = config.PushTime;
        var activeUserTime = today.AddDays(1).Add(TimeSpan.FromHours(time.Hour)).Add(TimeSpan.FromMinutes(time.Minute)).Add(TimeSpan.FromSeconds(time.Second));
        var txt = config.GetPushText(MonoSingleton<LanguagesManager>.Instance.GetLanguageType());
        HLocalNotification.SendRepeatingNotification(1, activeUserTime, TimeSpan.FromDays(1), Application.productName, txt, Color.black, "en", "1");
    }

    private void initDailyRewardNotification()
    {
        var config = MonoSingleton<ServerConfig>.GetInstance().ServerData.pushDailyReward;
        if (config == null || config.IsEnable == false)
        {
            return;
        }
        var today = DateTime.Today;
        var time = config.PushTime;
        var dailyRewardTime = today.AddDays(1).Add(TimeSpan.FromHours(time.Hour)).Add(TimeSpan.FromMinutes(time.Minute)).Add(TimeSpan.FromSeconds(time.Second));
        if ((dailyRewardTime - DateTime.Now).TotalHours < 24)
        {
            dailyRewardTime = dailyRewardTime.AddDays(1);
        }
        var txt = config.GetPushText(MonoSingleton<LanguagesManager>.Instance.GetLanguageType());
        HLocalNotification.SendRepeatingNotification(2, dailyRewardTime, TimeSpan.FromDays(1), Application.productName, txt, Color.black, "en", "2");
    }

    private void OnApplicationFocus(bool focus)
    {
        // Gaining focus cancels pending pushes. Losing it schedules them when the switch is on and
        // cancels them when it is off.
        if (focus)
        {
            //背景中打开游戏
            clearNotifications();
        }
        else
        {
            //游戏切换到背影，这时候必须把退出游戏推送设置成开启的状态
            if (HPrefs.GetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", true))
            {
                SetNotificationInfo();
            }
            else
            {
                clearNotifications();
            }
        }
    }

    public void UpdateNoficication(bool value)
    {
        // Clearing first stops a re-registration from stacking on earlier ones; false leaves
        // everything cancelled.
        clearNotifications();
        if (value)
        {
            SetNotificationInfo();
        }
    }

    private void clearNotifications()
    {
        HLocalNotification.ClearNotifications(notificationIds);
    }
}
