/*
 * Reads and writes the player's kept values in PlayerPrefs by key. Bools are stored as the ints 1
 * or 0, and longs as decimal strings because PlayerPrefs has no long type; strings and ints are
 * stored directly. SetInt also calls any handlers added for its key with
 * AddIntValueChangedHandler, and the other setters call none. The nested _Indexed types give
 * numbered families of keys, each slot read and written through these same get and set methods.
 */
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
        // Any nonzero stored int reads as true, not only 1.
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
        // Handlers run after the value is stored, so a handler that reads the key sees the new
        // value. SetBool and _Bool write ints too but bypass this, so they fire nothing.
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
        // Adding to null gives the handler itself, so the first add on a key needs no entry yet.
        // Adding the same handler twice makes it run twice.
        intValueChanged[key] = handlers + handler;
    }

    public static string GetUniqueID()
    {
        var id = GetString(KEY_UNIQUE_ID);
        // A new 32-hex-digit ID is made and stored only when none is stored yet, so every later
        // call returns that same string.
        if (id.Length == 0)
        {
            id = Guid.NewGuid().ToString("N");
            SetString(KEY_UNIQUE_ID, id);
        }
        return id;
    }

    // Kept values by number: the key of value i is keyFormat with i put in.
    public class _Indexed<T>
    {
        string keyFormat;
        T defaultValue;
        Func<string, T, T> getValue;
        Action<string, T> setValue;

        protected _Indexed(string keyFormat, T defaultValue, Func<string, T, T> getValue, Action<string, T> setValue)
        {
            this.keyFormat = keyFormat;
            this.defaultValue = defaultValue;
            this.getValue = getValue;
            this.setValue = setValue;
        }

        public T this[int i]
        {
            // The key is keyFormat with i put in. With "key_gift_slot_{0:00}", i = 7 gives
            // key_gift_slot_07 and i = 123 gives key_gift_slot_123, since 00 only sets a two-digit
            // minimum.
            get { return getValue(string.Format(keyFormat, i), defaultValue); }
            set { setValue(string.Format(keyFormat, i), value); }
        }
    }

    public class _Int : _Indexed<int>
    {
        public _Int(string keyFormat, int defaultValue) : base(keyFormat, defaultValue, GetInt, SetInt) { }
    }

    public class _Long : _Indexed<long>
    {
        public _Long(string keyFormat, long defaultValue) : base(keyFormat, defaultValue, GetLong, SetLong) { }
    }

    public class _Bool : _Indexed<bool>
    {
        public _Bool(string keyFormat, bool defaultValue) : base(keyFormat, defaultValue, GetBool, SetBool) { }
    }
}
