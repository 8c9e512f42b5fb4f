/*
 * Defines the JSON shapes for rankings, PvP rankings, users, existence checks and coupons, plus a
 * UserController that passes coupon and version requests to BaseController.Send. A pUser built
 * with the default constructor fills itself from UserData.Current and the device's unique ID, so
 * each pBase and pCoupon carries the current user. UserController also keeps five static ranking
 * lists; the Ranking property exposes slot 0 and raises onRankingChanged when that list is
 * replaced.
 */
using System;
using System.Collections.Generic;
using SoldeFen.Network;
using UnityEngine;

namespace SoldeFen.Network
{
    public class pBase : BaseProtocol
    {
        public List<pRanking> Ranking;
        public List<pPVPRanking> PVPRanking;
        public pUser User = new pUser();
    }

    public class pCheckExist : BaseProtocol
    {
        public int LoginType;
        public string UserID;
        public bool IsNew;
    }

    public class pCoupon : BaseProtocol
    {
        public string Code;
        public string Message;
        public bool Result;
        public int Gem;
        public int Coin;
        public pUser User = new pUser();
    }

    [Serializable]
    public class pRanking
    {
        public string Name;
        public string UserID;
        public double Score;
        public double GameTime;
        public int Ranking;
    }

    [Serializable]
    public class pPVPRanking
    {
        public string Name;
        public string UserID;
        public int PVPTotal;
        public int PVPWin;
    }

    [Serializable]
    public class pUser
    {
        public string Name;
        public string UserID;
        public long Session;
        public string GoogleID;
        public string FacebookID;
        public int LoginType;
        public string PictureURL;
        public double Score;
        public double GameTime;
        public int Ranking;
        public int Coin;
        public double Money;
        public int Fame;
        public int PVPRanking;
        public int PVPTotal;
        public int PVPWin;
        public string Data;

        /// <summary>
        /// Each pBase and pCoupon creates one of these through its field initializer, so
        /// UserData.Current must exist before any of them is constructed.
        /// </summary>
        public pUser()
        {
            Name = UserData.Current.Name;
            UserID = UserDataManager.GetUniqueID();

            if (UnityEngine.Social.localUser.authenticated)
            {
                GoogleID = UnityEngine.Social.localUser.id;
                LoginType = 0;
            }
            else
            {
                GoogleID = string.Empty;
                LoginType = 0;
            }

            Score = UserData.Current.HighScore;
            Session = UserData.Current.Session;
            Data = string.Empty;
        }
    }
}

public class UserController : BaseController
{
    public delegate void OnRankingChanged();
    public static OnRankingChanged onRankingChanged;

    /// <summary>
    /// All five lists start empty, and only index 0 is reachable, through Ranking.
    /// </summary>
    private static List<pRanking>[] ranking = new List<pRanking>[]
    {
        new List<pRanking>(),
        new List<pRanking>(),
        new List<pRanking>(),
        new List<pRanking>(),
        new List<pRanking>(),
    };

    public static int UserIndex { get; private set; }
    public static int StartRanking { get; private set; }
    public static List<pRanking> Ranking
    {
        get
        {
            return ranking[0];
        }
        private set
        {
            ranking[0] = value;

            // Listeners fire only when the list is replaced through the private setter, not when
            // its contents change.
            if (onRankingChanged != null)
                onRankingChanged();
        }
    }

    public static void CouponCheck(pCoupon param, OnProtocolResponseHandler handler)
    {
        Send("user/coupon", param, (request) =>
        {
            if (handler != null)
            {
                // The response text is parsed as a pCoupon and passed to the handler; with no
                // handler, the response is not parsed at all.
                var user = JsonUtility.FromJson<pCoupon>(request.response.Text);
                handler(user);
            }
        });
    }

    public static void Version(OnProtocolResponseHandler handler)
    {
        Send("version", new BaseProtocol(), (request) =>
        {
            if (handler != null)
            {
                BaseProtocol protocol = new BaseProtocol();
                // The version reply is raw text rather than JSON, so it is copied into the Version
                // of a new BaseProtocol instead of being parsed.
                protocol.Version = request.response.Text;

                handler(protocol);
            }
        });
    }
}
