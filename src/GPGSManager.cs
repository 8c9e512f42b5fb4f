/*
 * Connects the game to Google Play Games. Awake activates the platform as the Social backend, and
 * the public methods sign in or out, show achievements or a leaderboard, post a score, or start a
 * two-player real-time quick match. Apart from sign-in, each Social call first checks that the
 * local user is authenticated. When a room connects, a JOIN message carrying the selected
 * character index goes to every peer, and each JOIN received is passed to GameScene.JoinUser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;
using System;
using fenteZo.BlockyFriends;

public class GPGSManager : SSingleton<GPGSManager>, RealTimeMultiplayerListener
{
    private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    [SerializeField]
    public Toggle btnGPGS;

    private void Awake()
    {
        _instance = this;

        // Activate the Google Play Games platform
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        // Activate makes Play Games the Social platform, so the later Social.localUser calls go
        // through it; it must run before Login.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    public void Login(bool login)
    {
        if (login)
        {
            // The toggle shows the opposite of sign-in: success turns it off and failure turns it
            // back on, just as SignOut turns it on.
            Social.localUser.Authenticate((bool result) => { btnGPGS.isOn = !result; });
        }
        else
        {
            PlayGamesPlatform.Instance.SignOut();
            btnGPGS.isOn = true;
        }
    }

    public void ShowAchievement()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(LEADERBOARD_ID);
        }
    }

    public void PostScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, LEADERBOARD_ID, (bool result) =>
            {
            });
        }
    }

    #region 멀티
    public void CreateGame()
    {
        TryLogin((bool result) =>
        {
            if (result)
            {
                // Requests a quick match with exactly two players (minimum 2, maximum 2) and
                // variant 0, with this object receiving the room callbacks.
                PlayGamesPlatform.Instance.RealTime.CreateQuickGame(2, 2, 0, this);
            }
        });
    }

    public void LeaveRoom()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }
    }

    private void TryLogin(Action<bool> callback)
    {
        if (Social.localUser.authenticated)
        {
            callback(true);
        }
        else
        {
            // When not signed in, the callback gets the authentication result, so CreateGame goes
            // on only after a successful sign-in.
            Social.localUser.Authenticate(callback);
        }
    }
    #endregion

    #region RealTimeMultiplayerListener
    public void OnRoomSetupProgress(float percent)
    {
        Debug.LogFormat("OnRoomSetupProgress {0}", percent);
    }

    public void OnRoomConnected(bool success)
    {
        Debug.LogFormat("OnRoomConnected {0}", success);

        if (success)
        {
            var protocol = new pJoin();
            // Sends the JSON-encoded pJoin reliably; its constructor fills index from
            // UICharacterSelectItem.Selected.
            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, protocol.Serialize());
        }
    }

    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom");
    }

    public void OnParticipantLeft(Participant participant)
    {
        Debug.LogFormat("OnParticipantLeft {0}", participant.DisplayName);
    }

    public void OnPeersConnected(string[] participantIds)
    {
        Debug.LogFormat("OnPeersConnected {0}", participantIds.Length);
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        Debug.LogFormat("OnPeersDisconnected {0}", participantIds.Length);
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        Debug.LogFormat("OnRealTimeMessageReceived {0}, {1}, {2}", isReliable, senderId, data.Length);

        // Decodes once as the base type only to read the protocol tag, then again as the concrete
        // type; JsonUtility ignores fields the target type lacks.
        var protocol = pBase.Deserialize<pBase>(data);

        Debug.LogFormat("OnRealTimeMessageReceived {0}", protocol.protocol);

        switch (protocol.protocol)
        {
            case pJoin.PROTOCOL:
                var join = pBase.Deserialize<pJoin>(data);
                GameScene.Instance.JoinUser(join.index);
                var participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
                for (int i=0;i< participants.Count;i++)
                {
                    Debug.LogFormat("{0}. {1}", i, participants[i].DisplayName);
                }
                break;
        }
    }

    #endregion
}
