/*
 * Keeps a string-to-sprite dictionary that Unity can serialize by copying it to and from the
 * Sprites array, and serves lookups through an indexer that returns null for unknown keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriteManager : SSingleton<SpriteManager>, ISerializationCallbackReceiver
{ 
    [Serializable]
    public class SpriteData
    {
        public string key;
        public Sprite sprite;

        public SpriteData(string key, Sprite sprite)
        {
            this.key = key;
            this.sprite = sprite;
        }
    }

    private Dictionary<string, Sprite> dict = new Dictionary<string, Sprite>();

    public Sprite this[string key]
    {
        get
        {
            if (!dict.ContainsKey(key))
            {
                return null;
            }

            return dict[key];
        }
    }

    public SpriteData[] Sprites = new SpriteData[0];

    public void OnBeforeSerialize()
    {
        Sprites = new SpriteData[dict.Count];

        int index = 0;
        foreach (KeyValuePair<string, Sprite> pair in dict)
        {
            Sprites[index++] = new SpriteData(pair.Key, pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        // Clearing first keeps entries from an earlier load out of the rebuilt dictionary.
        dict.Clear();

        for (int i = 0; i < Sprites.Length; ++i)
        {
            // Empty or repeated keys are renamed "key{n}", trying n upward from the element's
            // index; two entries keyed "a" leave the second as "key1".
            for (int n = i; string.IsNullOrEmpty(Sprites[i].key) || dict.ContainsKey(Sprites[i].key); ++n)
            {
                Sprites[i].key = string.Format("key{0}", n);
            }
            dict.Add(Sprites[i].key, Sprites[i].sprite);
        }
    }
}
