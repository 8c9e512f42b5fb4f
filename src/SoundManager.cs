/*
 * Maps string keys to audio clips. At runtime the clips live in a dictionary, and Unity's
 * serialization callbacks copy them to and from the inspector-visible Sound array. Playback goes
 * through NGUITools. Mute drives both the NGUI sound volume and the bgm source.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : SSingleton<SoundManager>, ISerializationCallbackReceiver
{
    [System.Serializable]
    public class SoundData
    {
        public string key;
        public AudioClip sound;

        public SoundData(string key, AudioClip sound)
        {
            this.key = key;
            this.sound = sound;
        }
    }

    public AudioSource bgm;

    public SoundData[] Sound = new SoundData[0];

    Dictionary<string, AudioClip> dict = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Unknown keys give null here, while Play looks up dict[name] directly and throws
    /// KeyNotFoundException for a missing key.
    /// </summary>
    public AudioClip this[string key]
    {
        get
        {
            if (!dict.ContainsKey(key))
                return null;
            return dict[key];
        }
    }

    public bool Mute
    {
        get { return NGUITools.soundVolume == 0; }
        // True sets both volumes to 0 and false sets both to 1, so any volume in between is lost.
        set { bgm.volume = NGUITools.soundVolume = value ? 0 : 1f; }
    }

    public bool Vibration { get; set; }

    public void Play(string name)
    {
        NGUITools.PlaySound(dict[name]);
    }

    public void Play(string key, int start, int end)
    {
        // Random.Range with ints excludes end, so ("hit{0}", 1, 4) plays hit1, hit2 or hit3.
        Play(string.Format(key, UnityEngine.Random.Range(start, end)));
    }

    public void Vibrate()
    {
        if (Vibration)
            Handheld.Vibrate();
    }

    public void OnBeforeSerialize()
    {
        // The array is rebuilt from the dictionary each time, so its order follows the
        // dictionary's enumeration.
        Sound = new SoundData[dict.Count];

        int i = 0;
        foreach (var item in dict)
            Sound[i++] = new SoundData(item.Key, item.Value);
    }

    public void OnAfterDeserialize()
    {
        dict.Clear();

        for (int i = 0; i < Sound.Length; ++i)
        {
            // Empty or repeated keys are renamed to the first free "key{n}" from n = i, so the Add
            // below never throws on a duplicate.
            for (int n = i; string.IsNullOrEmpty(Sound[i].key) || dict.ContainsKey(Sound[i].key); ++n)
                Sound[i].key = string.Format("key{0}", n);

            dict.Add(Sound[i].key, Sound[i].sound);
        }
    }
}
