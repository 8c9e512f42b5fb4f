/*
 * Keeps a game clock in whole seconds. It starts from the persisted LastPlayedTime and Update
 * advances it by one each real second. A value fetched from the time server replaces it on start
 * and on resume. Timer handlers get every tick, afterSync handlers run once after the first
 * successful sync, and afterEverySync handlers run after every successful sync. Bonus, event,
 * last-played and play time are stored through UserDataManager.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimeManager : SSingleton<TimeManager>
{
    public enum TimeFormat
    {
        HM,
        HMS,
        MS,

        Date,
        DateTime,

        Cooltime,   // HH:MM:SS, MM:SS, SSSS.S
    }

    /// <summary>
    /// Both intervals are in seconds, the same unit as CurrentTime.
    /// </summary>
    public static int BonusInterval = 1000000;
    public static int EventInterval = 1000000;

    const string KEY_BONUS_TIME = "bonus_time";
    const string KEY_EVENT_TIME = "event_time";
    const string KEY_LAST_PLAYED_TIME = "last_played_time";
    const string KEY_PLAY_TIME = "play_time";

    public string timeServer = "http://clock.example";

    /// <summary>
    /// Fractional time left until the next one-second tick.
    /// </summary>
    float delay;

    public bool IsSynced { get; private set; }

    #region Timer

    public delegate void EventHandler(long time);

    event EventHandler Timer;

    public void AddTimerHandler(EventHandler timer)
    {
        if (timer != null)
            Timer += timer;
    }

    public void RemoveTimerHandler(EventHandler timer)
    {
        if (timer != null)
            Timer -= timer;
    }

    #endregion

    #region SyncEvent

    event EventHandler afterSync;

    public void AfterSync(EventHandler sync)
    {
        // Once synced, the handler runs at once; before that it is queued for the first successful
        // sync.
        if (IsSynced)
            sync(CurrentTime);
        else
            afterSync += sync;
    }

    event EventHandler afterEverySync;

    public void AfterEverySync(EventHandler sync)
    {
        afterEverySync += sync;
    }

    #endregion

    public static long CurrentTime { get; private set; }

    public static long PausedTime { get; private set; }

    public static bool IsBonus
    {
        // Sync seeds a zero BonusTime to CurrentTime - BonusInterval, so the bonus is available
        // right after the first sync.
        get { return (CurrentTime - BonusTime) >= BonusInterval; }
    }

    public static bool IsEvent
    {
        // Uses a strict comparison. A zero EventTime is seeded to CurrentTime - EventInterval / 3,
        // so with 1000000 the event turns true only after more than 666667 further seconds.
        get { return (CurrentTime - EventTime) > EventInterval; }
    }

    void Awake()
    {
        IsSynced = false;
        // Until a sync succeeds, the clock resumes from the last saved value.
        CurrentTime = LastPlayedTime;
    }

    void Start()
    {
        SyncTime();
    }

    void Update()
    {
        // Adding one rather than resetting keeps the leftover fraction: delay -0.02 becomes 0.98.
        // After a frame longer than a second, delay stays negative and the missed ticks come one
        // per frame.
        if ((delay -= Time.deltaTime) <= 0)
        {
            ++CurrentTime;
            // Each tick writes LastPlayedTime and PlayTime back to storage.
            LastPlayedTime = CurrentTime;

            ++delay;

            if (Timer != null)
                Timer(CurrentTime);

            ++PlayTime;
        }
    }

    public void OnApplicationPause(bool paused)
    {
        // Resuming always asks the server again rather than adding the paused duration.
        if (paused)
            PausedTime = CurrentTime;
        else
            SyncTime();
    }

    public void SyncTime()
    {
        StartCoroutine(Sync());
    }

    IEnumerator Sync()
    {
        WWW www = new WWW(timeServer);

        yield return www;

        long time;

        // A response that is not a whole number ends the sync with nothing changed, and IsSynced
        // keeps its value.
        if (!long.TryParse(www.text, out time))
            yield break;

        CurrentTime = time;

        // A stored zero is treated as never set.
        if (BonusTime == 0)
            BonusTime = CurrentTime - BonusInterval;

        if (EventTime == 0)
            EventTime = CurrentTime - EventInterval / 3;

        if (!IsSynced)
        {
            IsSynced = true;

            // These handlers run after the zero defaults above are filled in.
            if (afterSync != null)
            {
                afterSync(CurrentTime);
                // Cleared so that one-shot handlers never run again on later syncs.
                afterSync = null;
            }
        }

        if (afterEverySync != null)
            afterEverySync(CurrentTime);

        LastPlayedTime = CurrentTime;

        Debug.Log(www.text);
    }

    /// <summary>
    /// Total hours, not wrapped at 24: 3725 seconds gives 1.
    /// </summary>
    public static int GetHour(long time) { return (int)(time / 3600); }

    public static int GetMinute(long time, bool over = false)
    {
        if (over)
            return (int)time / 60;

        // 3725 seconds gives 62 / 60... more precisely (3725 / 60) % 60 = 2, while over = true
        // gives the full 62.
        return (int)(time / 60) % 60;
    }

    public static int GetSecond(long time) { return (int)time % 60; }

    /// <summary>
    /// Reads the device clock, not CurrentTime.
    /// </summary>
    public static string CurrentTimeString() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

    public static string ToString(long time) { return ToString(time, TimeFormat.DateTime); }

    public static string ToString(long time, TimeFormat type) { return ToString(time, type, false); }

    public static string ToString(long time, TimeFormat type, bool local)
    {
        switch (type)
        {
            case TimeFormat.HM:
                return string.Format("{0:00}:{1:00}", GetHour(time), GetMinute(time));
            case TimeFormat.HMS:
                return string.Format("{0:00}:{1:00}:{2:00}", GetHour(time), GetMinute(time), GetSecond(time));
            case TimeFormat.Date:
                // time is in seconds since 1970, so 86400 gives 1970-01-02.
                DateTime date = new DateTime(new DateTime(1970, 1, 1).Ticks + time * TimeSpan.TicksPerSecond);
                // The built DateTime has Unspecified kind, which ToLocalTime treats as UTC.
                if (local)
                    date = date.ToLocalTime();
                return date.ToString("yyyy-MM-dd");
            case TimeFormat.DateTime:
                DateTime datetime = new DateTime(new DateTime(1970, 1, 1).Ticks + time * TimeSpan.TicksPerSecond);
                if (local)
                    datetime = datetime.ToLocalTime();
                return datetime.ToString("yyyy-MM-dd HH:mm:ss");
            case TimeFormat.MS:
                return string.Format("{0:00}:{1:00}", GetMinute(time), GetSecond(time));
            // 3725 gives "01:02:05", 125 gives "02:05", 45 gives "45" and 0 gives "0.0".
            case TimeFormat.Cooltime:
                int hour = GetHour(time);
                int minute = GetMinute(time);
                int second = GetSecond(time);

                if (hour > 0)
                    return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
                else if (minute > 0)
                    return string.Format("{0:00}:{1:00}", minute, second);
                else if (second > 0)
                    return time.ToString("N0");
                else
                    return time.ToString("N1");
        }

        // Every TimeFormat member returns above, so only values outside the enum reach this line.
        return time.ToString();
    }

    /// <summary>
    /// The parts come from the truncated value, but under a minute the float itself is printed:
    /// 4.56 gives "5" (N0 rounds) and 0.56 gives "0.6".
    /// </summary>
    public static string ToString(float time, TimeFormat type)
    {
        switch (type)
        {
            case TimeFormat.Cooltime:
                long inttime = (long)time;

                int hour = GetHour(inttime);
                int minute = GetMinute(inttime);
                int second = GetSecond(inttime);

                if (hour > 0)
                    return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
                else if (minute > 0)
                    return string.Format("{0:00}:{1:00}", minute, second);
                else if (second > 0)
                    return time.ToString("N0");
                else
                    return time.ToString("N1");
        }

        return time.ToString();
    }

    #region UserData

    /// <summary>
    /// These values persist through UserDataManager under the keys above.
    /// </summary>
    public static long BonusTime
    {
        get { return UserDataManager.GetLong(KEY_BONUS_TIME); }
        set { UserDataManager.SetLong(KEY_BONUS_TIME, value); }
    }

    public static long EventTime
    {
        get { return UserDataManager.GetLong(KEY_EVENT_TIME); }
        set { UserDataManager.SetLong(KEY_EVENT_TIME, value); }
    }

    public static long LastPlayedTime
    {
        get { return UserDataManager.GetLong(KEY_LAST_PLAYED_TIME); }
        set { UserDataManager.SetLong(KEY_LAST_PLAYED_TIME, value); }
    }

    public static long PlayTime
    {
        get { return UserDataManager.GetLong(KEY_PLAY_TIME); }
        set { UserDataManager.SetLong(KEY_PLAY_TIME, value); }
    }

    #endregion
}
