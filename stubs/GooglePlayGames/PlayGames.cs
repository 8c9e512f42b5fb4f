// Stand-in for the Google Play Games plugin: local sign-in through Social, and realtime quick games in rooms on the stand-in server.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using MovementEffects;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static string ServerUrl = "http://127.0.0.1:8080";
        public static bool DebugLogEnabled;
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly RealTimeMultiplayerClient RealTime = new RealTimeMultiplayerClient();

        /// <summary>
        /// The configuration is ignored here, while the plugin applies it to the Play Games client
        /// it sets up.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
        }

        /// <summary>
        /// This only returns the instance, unlike the plugin, which also makes itself
        /// Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void SignOut()
        {
            Social.localUser.SignOut();
        }

        public bool IsAuthenticated()
        {
            return Social.localUser.authenticated;
        }

        /// <summary>
        /// This only logs, while the plugin opens the Play Games leaderboard screen for the given
        /// id.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("leaderboard shown");
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class Participant
    {
        public string DisplayName { get; private set; }

        internal Participant(string id)
        {
            // Here the name is built from the id minus its first character, while the plugin gives
            // the player's profile name.
            DisplayName = "Player " + id.Substring(1);
        }
    }

    // Polls the room on the stand-in server from the Timing scheduler, so the listener is called on the main thread.
    public class RealTimeMultiplayerClient
    {
        class Message
        {
            public string sender;
            public byte[] data;
            public bool reliable;
        }

        class Room
        {
            public string room;
            public string player;
            public string[] players;
            public bool full;
            public int next;
            public Message[] messages;
        }

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
        RealTimeMultiplayerListener listener;
        string room;
        string me;
        string[] players = new string[0];
        bool connected;
        int session;

        static string Url(string path)
        {
            return PlayGamesPlatform.ServerUrl + path;
        }

        static void Post(string path, object body)
        {
            Timing.Post(Url(path), Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body, Json)));
        }

        /// <summary>
        /// minOpponents and variant are ignored here, and the room connects only when maxOpponents
        /// + 1 players have joined. The plugin can connect with as few as minOpponents and matches
        /// only players who ask for the same variant.
        /// </summary>
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            this.listener = listener;
            connected = false;
            room = null;
            players = new string[0];
            Timing.RunCoroutine(Run(++session, (int)maxOpponents + 1));
        }

        IEnumerator<float> Run(int id, int size)
        {
            // Matchmaking takes a moment, as on the real service: the caller's screen has changed before the room connects.
            yield return Timing.WaitForSeconds(1f);
            if (id != session)
                yield break;
            var www = new WWW(Url("/room/join"), Encoding.UTF8.GetBytes("{\"size\":" + size + "}"));
            while (!www.isDone)
                yield return Timing.WaitForOneFrame;
            if (!string.IsNullOrEmpty(www.error))
            {
                if (id == session)
                    listener.OnRoomConnected(false);
                yield break;
            }
            var join = JsonSerializer.Deserialize<Room>(www.text, Json);
            // Left while the join was under way: the leave reaches the server now that the room is known.
            if (id != session)
            {
                Post("/room/" + join.room + "/leave", new Message { sender = join.player });
                yield break;
            }
            room = join.room;
            me = join.player;
            int next = 0;
            while (true)
            {
                www = new WWW(Url("/room/" + room + "?from=" + next));
                while (!www.isDone)
                    yield return Timing.WaitForOneFrame;
                if (id != session)
                    yield break;
                if (string.IsNullOrEmpty(www.error))
                {
                    var state = JsonSerializer.Deserialize<Room>(www.text, Json);
                    foreach (var p in players)
                        if (System.Array.IndexOf(state.players, p) < 0)
                            listener.OnParticipantLeft(new Participant(p));
                    if (!connected && state.players.Length != players.Length)
                        listener.OnRoomSetupProgress(100f * state.players.Length / size);
                    players = state.players;
                    if (!connected && state.full)
                    {
                        connected = true;
                        listener.OnRoomConnected(true);
                    }
                    if (connected)
                    {
                        next = state.next;
                        foreach (var m in state.messages)
                            if (m.sender != me && id == session)
                                listener.OnRealTimeMessageReceived(m.reliable, m.sender, m.data);
                    }
                }
                yield return Timing.WaitForSeconds(0.2f);
            }
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            Post("/room/" + room + "/send", new Message { sender = me, data = data, reliable = reliable });
        }

        // Leaves the room, or the quick game still being set up; without either there is nothing to leave.
        public void LeaveRoom()
        {
            if (listener == null)
                return;
            session++;
            if (room != null)
                Post("/room/" + room + "/leave", new Message { sender = me });
            listener.OnLeftRoom();
            listener = null;
        }

        public List<Participant> GetConnectedParticipants()
        {
            var list = new List<Participant>();
            foreach (var p in players)
                list.Add(new Participant(p));
            return list;
        }
    }
}
