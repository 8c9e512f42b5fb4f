// Stand-in for Unity's Social API: a local player that signs in at once and a kept leaderboard score.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ShowAchievementsUI()
        {
            Debug.Log("achievements shown");
        }

        /// <summary>
        /// Here the score is only kept in memory and logged, with success reported at once; Unity
        /// hands it to the active social platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            Debug.Log("leaderboard " + board + ": " + score);
            callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get { return "local"; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("signed in");
            callback(true);
        }

        internal void SignOut()
        {
            authenticated = false;
            Debug.Log("signed out");
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
