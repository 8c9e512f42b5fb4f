using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's kept values, stored in PlayerPrefs.
/// </summary>
public static class UserDataManager
{
    const string KEY_UNIQUE_ID = "key_unique_id";

    static Dictionary<string, Action<int>> intValueChanged = new Dictionary<string, Action<int>>();

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);

        Action<int> handler;
        if (intValueChanged.TryGetValue(key, out handler) && handler != null)
            handler(value);
    }

    public static long GetLong(string key, long defaultValue = 0)
    {
        long value;
        return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : defaultValue;
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static void AddIntValueChangedHandler(string key, Action<int> handler)
    {
        Action<int> handlers;
        intValueChanged.TryGetValue(key, out handlers);
        intValueChanged[key] = handlers + handler;
    }

    public static string GetUniqueID()
    {
        var id = GetString(KEY_UNIQUE_ID);
        if (id.Length == 0)
        {
            id = Guid.NewGuid().ToString("N");
            SetString(KEY_UNIQUE_ID, id);
        }
        return id;
    }

    public class _Int
    {
        string keyFormat;
        int defaultValue;

        public _Int(string keyFormat, int defaultValue)
        {
            this.keyFormat = keyFormat;
            this.defaultValue = defaultValue;
        }

        public int this[int i]
        {
            get { return GetInt(string.Format(keyFormat, i), defaultValue); }
            set { SetInt(string.Format(keyFormat, i), value); }
        }
    }

    public class _Long
    {
        string keyFormat;
        long defaultValue;

        public _Long(string keyFormat, long defaultValue)
        {
            this.keyFormat = keyFormat;
            this.defaultValue = defaultValue;
        }

        public long this[int i]
        {
            get { return GetLong(string.Format(keyFormat, i), defaultValue); }
            set { SetLong(string.Format(keyFormat, i), value); }
        }
    }

    public class _Bool
    {
        string keyFormat;
        bool defaultValue;

        public _Bool(string keyFormat, bool defaultValue)
        {
            this.keyFormat = keyFormat;
            this.defaultValue = defaultValue;
        }

        public bool this[int i]
        {
            get { return GetBool(string.Format(keyFormat, i), defaultValue); }
            set { SetBool(string.Format(keyFormat, i), value); }
        }
    }
}
