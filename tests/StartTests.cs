/*
 * Starts the game as a player would, then checks the title, the character-select lineup and the
 * sound toggle through the lines the process prints. Each test sends text commands and looks for
 * shown elements, selected names and "audio:" lines. The sound test runs two processes in one
 * folder to show that the muted setting is kept between starts.
 */
using System.IO;
using Xunit;

// The title, character select and sound, each started as a player starts the game.
public class StartTests
{
    [Fact]
    public void TapAfterTheIntroGoesToCharacterSelect()
    {
        using (var game = GameProcess.Game())
        {
            // A tap during the intro is ignored, and only a tap after the wait plays the title
            // sound.
            Assert.DoesNotContain("audio: title", game.Send("tap"));
            game.Send("wait 2");
            Assert.Contains("audio: title", game.Send("tap"));
            var select = game.Send("wait 2");
            Assert.Contains("+ Canvas/MainPanel/btnSingle : [button]", select);
            Assert.Contains("+ Canvas/MainPanel/btnMulti : [button]", select);
            Assert.Contains("+ Canvas/HUDPanel/txtCoin : 0", select);
            Assert.Contains("+ Canvas/HUDPanel/txtScore : 0", select);
            // Once character select is shown, a tap no longer plays the title sound.
            Assert.DoesNotContain("audio: title", game.Send("tap"));
        }
    }

    [Fact]
    public void ScrollingTheLineupSelectsTheFriendInTheMiddle()
    {
        // A player who owns three friends: Chick, Dog and Bear (rows 0, 2 and 5 of the Characters sheet).
        var folder = Directory.CreateTempSubdirectory("game").FullName;
        // The prefs JSON is written directly: the player owns three friends, and slot 00 is left
        // unset.
        File.WriteAllText(Path.Combine(folder, "playerprefs.txt"),
            "{\"key_user_initialized\":\"i1\",\"key_user_name\":\"sUser000001\",\"key_friends_count\":\"i3\",\"key_friends_01\":\"i2\",\"key_friends_02\":\"i5\"}");
        using (var game = GameProcess.Game("--seed 1", folder))
        {
            game.Send("wait 2");
            game.Send("tap");
            Assert.Contains("scroller Friends: 3 cells, sizes 650,650,650", game.Send("wait 2"));
            // The first friend in the lineup is selected at start.
            Assert.Contains("MainScene/txtName : Chick", game.Send("screen"));

            // A scroll to the end selects Bear, the last cell. A scroll to the middle, 0.5,
            // selects Dog.
            game.Send("scroll Canvas/MainPanel/Friends 1");
            var selected = game.Send("wait 1");
            Assert.Contains("audio: selected", selected);
            Assert.Contains("+ MainScene/txtName : Bear", selected);

            game.Send("scroll Canvas/MainPanel/Friends 0.5");
            Assert.Contains("+ MainScene/txtName : Dog", game.Send("wait 1"));
        }
    }

    [Fact]
    public void SoundToggleMutesAndUnmutesAndIsKeptAcrossStarts()
    {
        // The first game's folder is kept so the second start reads the same prefs.
        string folder;
        using (var game = GameProcess.Game())
        {
            folder = game.Folder;
            game.Send("wait 2");
            game.Send("tap");
            game.Send("wait 2");
            Assert.Contains("+ Canvas/HUDPanel/btnSound : [toggle off]", game.Send("click Canvas/HUDPanel/btnSound"));
        }
        // Started again in the same folder, the sound stays off.
        using (var game = GameProcess.Game("--seed 1", folder))
        {
            game.Send("wait 2");
            game.Send("tap");
            Assert.Contains("Canvas/HUDPanel/btnSound : [toggle off]", game.Send("wait 2"));
            // With sound off, the game's audio starts at volume 0.
            Assert.Contains("audio: start volume 0", game.Send("click Canvas/MainPanel/btnSingle"));
            game.Send("wait 5");
            Assert.Contains("+ Canvas/HUDPanel/btnSound : [toggle on]", game.Send("click Canvas/HUDPanel/btnSound"));
            // Turning sound back on makes the next sound play at volume 1.
            Assert.Contains("audio: roll volume 1", game.Send("click Canvas/GamePanel/DicePanel/btnRoll"));
        }
    }
}
