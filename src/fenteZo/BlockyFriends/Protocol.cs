/*
 * Defines the JSON messages exchanged between match peers: each encodes itself as UTF-8 JSON, and
 * its protocol field carries a tag that receivers read before decoding into the matching subclass.
 */
using System;
using UnityEngine;

namespace fenteZo.BlockyFriends
{
    [Serializable]
    public class pBase
    {
        public const string PROTOCOL = "BASE";
        public string protocol = PROTOCOL;

        public byte[] Serialize()
        {
            return System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
        }

        public static T Deserialize<T>(byte[] data)
        {
            var json = System.Text.Encoding.UTF8.GetString(data);
            Debug.Log(json);
            return JsonUtility.FromJson<T>(json);
        }
    }

    [Serializable]
    public class pJoin : pBase
    {
        public const string PROTOCOL = "JOIN";
        public int index;

        public pJoin()
        {
            protocol = PROTOCOL;
            // The sender's character choice is captured when the message is constructed.
            index = UICharacterSelectItem.Selected;
        }
    }
}
