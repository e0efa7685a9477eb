using System;
using UnityEngine;

/// <summary>
/// One local notification that LocalNotificationManager schedules when the game goes to the
/// background. Each condition has its own id, time of day and text, and decides from the player's
/// data whether it applies. Subclasses need a public parameterless constructor (the manager
/// creates them with Activator).
/// </summary>
public abstract class BaseNotificationCondition
{
    private readonly int id;
    private readonly TimeSpan timeOfDay;
    private readonly string text;
    private readonly bool repeat;
    protected string pushName;

    protected BaseNotificationCondition(int id, TimeSpan timeOfDay, string text, bool repeat = false)
    {
        this.id = id;
        this.timeOfDay = timeOfDay;
        this.text = text;
        this.repeat = repeat;
    }

    public void SetPushName(string name)
    {
        pushName = name;
    }

    public int GetId()
    {
        return id;
    }

    /// <summary>
    /// Today's moment of this notification; the manager compares these by time of day.
    /// </summary>
    public DateTime GetPushTime()
    {
        return DateTime.Today.Add(timeOfDay);
    }

    /// <summary>
    /// The next time it fires: today's moment, or tomorrow's once today's has passed.
    /// </summary>
    public DateTime GetRealPushTime()
    {
        var time = GetPushTime();
        return time > DateTime.Now ? time : time.AddDays(1);
    }

    /// <summary>
    /// A repeating notification fires every day from its first time; the others fire once.
    /// </summary>
    public bool IsRepeat()
    {
        return repeat;
    }

    /// <summary>
    /// On while the player's notification setting is on.
    /// </summary>
    public bool IsSwitchOn()
    {
        return HPrefs.GetValue<bool>(HPrefs.KEY_NOTIFICATION_SWITCH, true);
    }

    public abstract bool CheckCondition();

    /// <summary>
    /// Schedules the notification when it is on and its condition holds, and says whether it did.
    /// nextDay moves it one day later: the manager asks so when another notification already takes
    /// the same moment.
    /// </summary>
    public bool RegisterNotification(bool nextDay)
    {
        if (!IsSwitchOn() || !CheckCondition())
            return false;
        var time = GetRealPushTime();
        if (nextDay)
            time = time.AddDays(1);
        if (repeat)
            HLocalNotification.SendRepeatingNotification(id, time, TimeSpan.FromDays(1), Application.productName, text, Color.black, "en", id.ToString());
        else
            HLocalNotification.SendNotification(id, time, Application.productName, text, Color.black, "en", id.ToString());
        return true;
    }
}
