/*
 * Runs game processes against a local server process started for each test and checks
 * server-driven features from the text output and from the saved prefs file; two tests run the
 * game code in this process instead. Folder and Player prepare a temporary prefs folder and a
 * player past the title. WaitFor polls one second at a time for answers that arrive in real time,
 * Submit enters a coupon, and Pref reads a saved number back from the prefs file. Every process is
 * disposed through using blocks or a finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Time sync, coupons, chat, sign-in and the multiplayer quick game against the stand-in server.
public class ServerTests
{
    /// <summary>
    /// Makes a new temporary folder whose playerprefs.txt holds the given JSON, so each game starts
    /// from known prefs; the caller passes the folder to GameProcess.Game.
    /// </summary>
    static string Folder(string prefs)
    {
        var folder = Directory.CreateTempSubdirectory("game").FullName;
        File.WriteAllText(Path.Combine(folder, "playerprefs.txt"), prefs);
        return folder;
    }

    // A player on the main panel, after the title.
    static GameProcess Player(string url, string prefs = "{}")
    {
        var game = GameProcess.Game("--seed 1 --server " + url, Folder(prefs));
        game.Send("wait 2");
        game.Send("tap");
        game.Send("wait 2");
        return game;
    }

    // Answers come in real time: runs a second of game time at a time until the output matches (at most 15).
    static string WaitFor(GameProcess game, string pattern)
    {
        var seen = new StringBuilder();
        // The output is checked before each wait, so at most 15 seconds pass and the result may
        // still not match; callers assert on it.
        for (int i = 0; i < 15 && !Regex.IsMatch(seen.ToString(), pattern); i++)
            seen.Append(game.Send("wait 1"));
        return seen.ToString();
    }

    static string Submit(GameProcess game, string code)
    {
        game.Send("type Canvas/CouponPopup/inputCoupon " + code);
        return game.Send("click Canvas/CouponPopup/btnSubmit");
    }

    /// <summary>
    /// Rereads playerprefs.txt on each call and matches "key": "s&lt;digits&gt;"; for example
    /// "last_played_time":"s1000" gives 1000. A missing key or a value of another form gives 0.
    /// </summary>
    static long Pref(GameProcess game, string key)
    {
        var m = Regex.Match(File.ReadAllText(Path.Combine(game.Folder, "playerprefs.txt")), "\"" + key + "\":\\s*\"s(\\d+)\"");
        return m.Success ? long.Parse(m.Groups[1].Value) : 0;
    }

    [Fact]
    public void TimeSyncsFromTheServerAndTicks()
    {
        using (var server = GameProcess.Server())
        using (var game = GameProcess.Game("--seed 1 --server " + server.Url))
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Polls for up to 15 seconds until bonus_time has been saved.
            for (int i = 0; i < 15 && Pref(game, "bonus_time") == 0; i++)
                game.Send("wait 1");
            // The first sync keeps the bonus and event times from the server's time.
            long time = Pref(game, "bonus_time") + TimeManager.BonusInterval;
            // Adding BonusInterval back to the saved bonus time recovers the synced time, which
            // must lie within a few seconds of the wall clock; event_time must equal that time
            // minus a third of EventInterval.
            Assert.InRange(time, now - 5, now + 20);
            Assert.Equal(time - TimeManager.EventInterval / 3, Pref(game, "event_time"));
            long synced = Pref(game, "last_played_time");
            // last_played_time is within two seconds of the synced time and advances by four to
            // six over five seconds of game time.
            Assert.InRange(synced, time, time + 2);
            game.Send("wait 5");
            Assert.InRange(Pref(game, "last_played_time") - synced, 4, 6);
        }
    }

    [Theory]
    [InlineData("soon")]
    [InlineData("")]
    public void TimeAnswerThatIsNoNumberLeavesTheTime(string answer)
    {
        // Binding to port 0 yields a free loopback port, which is released at once so HttpListener
        // can take it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        bool asked = false;
        using (var http = new HttpListener())
        {
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // Answers every request on a background loop: /time gets status 200 with the given
            // body and any other path 404 with the same body; asked records that /time was
            // requested.
            Task.Run(() =>
            {
                while (true)
                {
                    var context = http.GetContext();
                    bool time = context.Request.Url.AbsolutePath == "/time";
                    context.Response.StatusCode = time ? 200 : 404;
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    asked |= time;
                }
            });
            // Last played at 1000: the clock resumes from there until a sync succeeds.
            using (var game = GameProcess.Game("--seed 1 --server http://127.0.0.1:" + port, Folder("{\"last_played_time\":\"s1000\"}")))
            {
                // Waits up to ten seconds for the /time request, then one more second so its
                // answer is handled.
                for (int i = 0; i < 10 && !asked; i++)
                    game.Send("wait 1");
                game.Send("wait 1");
                Assert.True(asked);
                // A body that is not a number changes nothing: last_played_time keeps counting
                // from 1000 (1002 or more), and bonus_time is never written, so Pref returns 0.
                Assert.InRange(Pref(game, "last_played_time"), 1002, 1100);
                Assert.Equal(0, Pref(game, "bonus_time"));
            }
        }
    }

    [Fact]
    public void CouponGrantsItsCoinsOncePerUser()
    {
        using (var server = GameProcess.Server())
        {
            using (var game = Player(server.Url))
            {
                game.Send("click Canvas/MainPanel/btnCoupon");
                // An 8-letter code is sent with its dash: GIFT-2024. Submit waits for the answer.
                Assert.Contains("- Canvas/CouponPopup/btnSubmit : [button]", Submit(game, "gift2024"));
                var granted = WaitFor(game, "Got 500 coins!");
                Assert.Contains("+ Canvas/CouponPopup/txtMessage : Got 500 coins!", granted);
                Assert.Contains("audio: coin", granted);
                Assert.Contains("+ Canvas/HUDPanel/txtCoin : 500", granted);
                // The submit button comes back once the server's answer has arrived, along with
                // the coin sound and 500 coins on the HUD.
                Assert.Contains("+ Canvas/CouponPopup/btnSubmit : [button]", granted);

                Submit(game, "GIFT-2024");
                var again = WaitFor(game, "Invalid coupon");
                Assert.Contains("+ Canvas/CouponPopup/txtMessage : Invalid coupon", again);
                // A second submission by the same user gets "Invalid coupon" and no coin change.
                Assert.DoesNotContain("txtCoin", again);
            }
            // A second player with its own new prefs folder can still redeem the code, so the
            // limit applies to each user.
            using (var other = Player(server.Url))
            {
                other.Send("click Canvas/MainPanel/btnCoupon");
                Submit(other, "GIFT-2024");
                Assert.Contains("+ Canvas/HUDPanel/txtCoin : 500", WaitFor(other, "txtCoin"));
            }
        }
    }

    /// <summary>
    /// Each row gives the typed code, the expected message (null for none) and whether it is sent,
    /// which shows as the submit button disappearing on click. Empty input does nothing; "abc" and
    /// "abcd-efghi" are refused with the message already in the click output; a leading tab still
    /// sends "free-coin" for 100 coins; a well-formed unknown code is sent and refused.
    /// </summary>
    [Theory]
    [InlineData("", null, false)]
    [InlineData("abc", "Invalid coupon", false)]
    [InlineData("abcd-efghi", "Invalid coupon", false)]
    [InlineData("\tfree-coin", "Got 100 coins!", true)]
    [InlineData("nope-code", "Invalid coupon", true)]
    public void CouponCodeIsCheckedThenSent(string code, string message, bool sent)
    {
        using (var server = GameProcess.Server())
        using (var game = Player(server.Url))
        {
            game.Send("click Canvas/MainPanel/btnCoupon");
            var clicked = Submit(game, code);
            Assert.Equal(sent, clicked.Contains("- Canvas/CouponPopup/btnSubmit"));
            if (message == null)
                Assert.DoesNotContain("txtMessage", clicked + game.Send("wait 1"));
            else
                Assert.Contains("+ Canvas/CouponPopup/txtMessage : " + message, sent ? WaitFor(game, "txtMessage") : clicked);
        }
    }

    /// <summary>
    /// In-process: points the base address at the server, loads the engine, requests the version
    /// and steps up to 300 frames until the callback sets it.
    /// </summary>
    [Fact]
    public void VersionIsTheServersText()
    {
        using (var server = GameProcess.Server())
        {
            SoldeFen.Network.BaseController.Address = server.Url + "/";
            string version = null;
            Engine.Load();
            UserController.Version(protocol => version = protocol.Version);
            for (int i = 0; i < 300 && version == null; i++)
                Engine.Frame();
            Assert.Equal("1.0.0", version);
        }
    }

    /// <summary>
    /// Alice's name comes from her saved prefs, while Bob starts from defaults. No submit is
    /// clicked: the type command alone sends the line, and both clients must show it in the log and
    /// in the chat line.
    /// </summary>
    [Fact]
    public void ChatLineReachesEveryClientInTheRoom()
    {
        using (var server = GameProcess.Server())
        using (var alice = GameProcess.Game("--seed 1 --server " + server.Url, Folder("{\"key_user_initialized\":\"i1\",\"key_user_name\":\"sAlice\"}")))
        using (var bob = GameProcess.Game("--seed 2 --server " + server.Url))
        {
            // Both have joined the room (their first poll has been answered) before Alice speaks.
            alice.Send("wait 2");
            bob.Send("wait 2");
            alice.Send("type Canvas/ChatPanel/inputChat hello there");
            foreach (var game in new[] { alice, bob })
            {
                var chat = WaitFor(game, "txtChat");
                Assert.Contains("+ Canvas/ChatPanel/txtLog : <color=#950909>Alice: </color>hello there\\n", chat);
                // The chat line has a space between the coloured name and the text, which the log
                // line does not.
                Assert.Contains("+ Canvas/ChatPanel/txtChat : <color=#FFF463>Alice: </color> hello there", chat);
            }
        }
    }

    /// <summary>
    /// In-process: with the chat server set and the name Carol at load, two seconds of engine time
    /// run before the rename. Calling ChangeName before Send makes the logged line carry Dave. Up
    /// to 300 frames are stepped until the log has text, and the two objects are destroyed by hand
    /// since no root holds them.
    /// </summary>
    [Fact]
    public void ChangeNameSendsUnderTheNewName()
    {
        using (var server = GameProcess.Server())
        {
            SimChat.ServerUrl = server.Url;
            PlayerPrefs.DeleteAll();
            UserData.Clear();
            UserData.Current.Name = "Carol";
            var panel = new GameObject("ChatPanel").AddComponent<ChatPanel>();
            panel.txtLog = panel.gameObject.AddComponent<UnityEngine.UI.Text>();
            var listener = new GameObject("Chat").AddComponent<SimpleChatListener>();
            listener.txtChat = listener.gameObject.AddComponent<UnityEngine.UI.Text>();
            Engine.Load();
            Engine.Run(2f);
            UserData.Current.Name = "Dave";
            listener.ChangeName();
            listener.Send("hi");
            for (int i = 0; i < 300 && panel.txtLog.text.Length == 0; i++)
                Engine.Frame();
            Assert.Equal("<color=#950909>Dave: </color>hi\n", panel.txtLog.text);
            UnityEngine.Object.Destroy(panel.gameObject);
            UnityEngine.Object.Destroy(listener.gameObject);
        }
    }

    [Fact]
    public void LoginToggleSignsInAndOutAndTheRaceScoreIsPosted()
    {
        using (var server = GameProcess.Server())
        using (var game = Player(server.Url))
        {
            Assert.DoesNotContain("achievements shown", game.Send("click Canvas/MainPanel/btnAchievement"));
            Assert.DoesNotContain("leaderboard shown", game.Send("click Canvas/MainPanel/btnLeaderboard"));
            var login = game.Send("click Canvas/MainPanel/tglLogin");
            Assert.Contains("signed in", login);
            Assert.Contains("+ Canvas/MainPanel/tglLogin : [toggle off]", login);
            Assert.Contains("achievements shown", game.Send("click Canvas/MainPanel/btnAchievement"));
            Assert.Contains("leaderboard shown", game.Send("click Canvas/MainPanel/btnLeaderboard"));
            var logout = game.Send("click Canvas/MainPanel/tglLogin");
            Assert.Contains("signed out", logout);
            Assert.Contains("+ Canvas/MainPanel/tglLogin : [toggle on]", logout);
            Assert.DoesNotContain("achievements shown", game.Send("click Canvas/MainPanel/btnAchievement"));

            // Signed in, a race (lost by ending every turn) posts the player's score.
            game.Send("click Canvas/MainPanel/tglLogin");
            // After signing in again, each round waits a second, rolls and ends, until a
            // "leaderboard " line appears or 300 rounds pass.
            game.Send("click Canvas/MainPanel/btnSingle");
            var race = new StringBuilder();
            for (int i = 0; i < 300 && !race.ToString().Contains("leaderboard "); i++)
            {
                race.Append(game.Send("wait 1"));
                race.Append(game.Send("click Canvas/GamePanel/DicePanel/btnRoll"));
                race.Append(game.Send("click Canvas/GamePanel/DicePanel/btnEnd"));
            }
            // The posted score is the digits after the leaderboard name; an empty group means
            // nothing was posted, and the same number must appear on the results screen.
            var score = Regex.Match(race.ToString(), @"leaderboard YOUR_LEADERBOARD_ID: (\d+)").Groups[1].Value;
            Assert.NotEqual("", score);
            // A new player's score is this race's score.
            Assert.Contains("+ Canvas/ResultPanel/Score/txtScore : " + score, race.ToString());
        }
    }

    /// <summary>
    /// Each player is a new user whose only friend is the given row, and that friend is the racer
    /// name listed at the same index in names.
    /// </summary>
    [Fact]
    public void ThreePlayersFillAQuickGameAndRace()
    {
        string[] names = { "Chick", "Dog", "Bear" };
        using (var server = GameProcess.Server())
        {
            // New players owning one friend each: Chick (row 0), Dog (row 2), Bear (row 5).
            var games = new[] { 0, 2, 5 }.Select(row => Player(server.Url, "{\"key_user_initialized\":\"i1\",\"key_friends_00\":\"i" + row + "\"}")).ToArray();
            try
            {
                // Chick backs out of the waiting panel once in the room: it leaves the room, so the others keep waiting.
                games[0].Send("click Canvas/MainPanel/btnMulti");
                games[0].Send("wait 3");
                games[0].Send("click Canvas/WaitingPanel/btnBack");
                Assert.Contains("OnLeftRoom", games[0].Send("wait 2"));
                var seen = new[] { "", games[1].Send("click Canvas/MainPanel/btnMulti"), games[2].Send("click Canvas/MainPanel/btnMulti") };
                // Dog and Bear wait four seconds each with Chick out of the room: no room
                // connection forms, and Chick's game does not start either.
                for (int round = 0; round < 4; round++)
                    for (int i = 1; i < 3; i++)
                        seen[i] += games[i].Send("wait 1");
                Assert.DoesNotContain("OnRoomConnected", seen[1] + seen[2]);
                Assert.DoesNotContain("START!", games[0].Send("wait 1"));

                // Chick joins again, then all three wait a second per round until every output has
                // START! or 15 rounds pass.
                seen[0] = games[0].Send("click Canvas/MainPanel/btnMulti");
                for (int round = 0; round < 15 && !seen.All(s => s.Contains("START!")); round++)
                    for (int i = 0; i < 3; i++)
                        seen[i] += games[i].Send("wait 1");
                for (int i = 0; i < 3; i++)
                {
                    Assert.Contains("OnRoomConnected True", seen[i]);
                    // Each player gets exactly two JOIN messages, and its own racer is listed
                    // first as User0; the other two names may follow in either order, so both
                    // sides are sorted before comparing.
                    Assert.Equal(2, Regex.Matches(seen[i], "OnRealTimeMessageReceived JOIN").Count);
                    Assert.Contains("+ Canvas/GamePanel/Start/txtStart : START!", seen[i]);
                    var racers = Regex.Matches(games[i].Send("screen"), @"Progress/User\d/txtName : (\w+)").Select(m => m.Groups[1].Value).ToArray();
                    Assert.Equal(names[i], racers[0]);
                    Assert.Equal(names.Where(n => n != names[i]).OrderBy(n => n), racers.Skip(1).OrderBy(n => n));
                }

                // Leaving the race leaves the room; the others see the player go.
                games[0].Send("click Canvas/GamePanel/btnBack");
                Assert.Contains("OnLeftRoom", games[0].Send("wait 1"));
                Assert.Contains("OnParticipantLeft Player", WaitFor(games[1], "OnParticipantLeft"));
            }
            finally
            {
                foreach (var g in games)
                    g.Dispose();
            }
        }
    }
}
