using UnityEngine;
using System.Collections.Generic;

public class IgaworksManager : MonoBehaviour
{
    private static IgaworksManager _instance = null;

    //The single instance of this immortal singleton object
    public static IgaworksManager Instance
    {
        // Reuses a component in the scene or creates one on a new GameObject. Either way it is
        // kept across scene loads.
        get
        {
            //If we don't have an [_instance] set yet...
            if (_instance == null)
            {
                //Check for an existing instance
                _instance = FindObjectOfType(typeof(IgaworksManager)) as IgaworksManager;

                //If we didn't find one, make it and set _instance equal to its Component
                if (_instance == null)
                {
                    //Make a temp gameObject, set the name, add the component, set the _instance.
                    _instance = new GameObject().AddComponent<IgaworksManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }

                //Mark the Object as immortal
                DontDestroyOnLoad(_instance);
            }

            //Return the singleton instance
            return _instance;
        }
    }

    /// <summary>
    /// Holds a reward notice until its completion result arrives. The two are matched by rewardKey.
    /// </summary>
    private class AdPopcornRewardInfo
    {
        public string cv;
        public string rewardKey;
        public int gem;

        public AdPopcornRewardInfo(string cv, string rewardKey, int gem)
        {
            this.cv = cv;
            this.rewardKey = rewardKey;
            this.gem = gem;
        }
    }

    private List<AdPopcornRewardInfo> rewards = new List<AdPopcornRewardInfo>();

    //단순 접속건
    public static void Init()
    {
    }

    //Player's retention (80% of 1st payment user & etc.)
    //유저잔존에 도움을 주는 기준 정의 (결제자의 80% 정도를 차지함을 가이드로 정의)
    public static void Retention(string name, string param = "")
    {
    }

    //Gaming experience while the user play at the first time (ex. Lesson 3 cleared, Player interacted with certain feature)
    //초실행시 플레이하면서 경험하는 게임적인 요소 정의 (ex) Lesson 3 Complete, 특정 이벤트 참여)
    public static void FirstTimeExperience(string name, string param = "")
    {
    }

    //Buy items
    //주요 아이템 구매
    public static void Buy(string name, string param = "")
    {
    }

    public static void Nanoo()
    {
    }

    public static void Offerwall()
    {
    }

    public static void EndSession()
    {
    }

    private void OnGetRewardInfo(string campaignKey, string campaignName, string quantity, string cv, string rewardKey)
    {
        // quantity must be integer text or int.Parse throws FormatException.
        int gem = int.Parse (quantity);

        rewards.Add(new AdPopcornRewardInfo(cv, rewardKey, gem));
    }

    private void OnDidGiveRewardItemRequestResult(bool isSuccess, string rewardKey)
    {
        if (isSuccess)
        {
            AdPopcornRewardInfo info = null;
            int count = rewards.Count;
            // Only the first entry with a matching key is granted, so duplicate keys need one
            // completion each.
            for (int i = 0; i < count; ++i)
            {
                if (rewards[i].rewardKey.Equals(rewardKey))
                {
                    info = rewards[i];
                    break;
                }
            }

            // A failed result or an unknown key grants no gems and leaves the list unchanged.
            if(info!=null)
            {
                rewards.Remove(info);
                UserData.Current.Gem += info.gem;
            }
        }
    }

    public void OnRewardRequestResult(string rewardInfo)
    {
        // Expected fields: 3 cv, 4 campaign name, 5 campaign key, 6 reward key, 7 quantity. Empty
        // fields are dropped, so an empty field shifts every later index.
        string[] result = rewardInfo.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (result.Length >= 8)
        {
            OnGetRewardInfo(result[5], result[4], result[7], result[3], result[6]);
        }
    }

    public void OnRewardCompleteResult(string result)
    {
        string[] results = result.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (results.Length < 4)
            return;

        // Field 1 must equal "Success" exactly, with matching case. Field 3 is the reward key.
        bool isSuccess = results[1].Equals("Success");
        string rewardKey = results[3];

        OnDidGiveRewardItemRequestResult(isSuccess, rewardKey);
    }

    public void UpdateReward()
    {
        // Discards pending rewards without granting their gems.
        rewards.Clear();
    }

    public void GetReward()
    {
        if (rewards.Count == 0)
            return;

        var first = rewards[0];
    }
}
