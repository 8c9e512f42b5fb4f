/*
 * Plays races end to end through a GameProcess driven by text commands (wait, tap, click, screen),
 * and checks race rules in-process on a small scene built by hand. Assertions read each command's
 * output, where a line starting with '+' or '-' names a screen element together with its text.
 * RaceTests starts each run through Select, a seeded game taken past the title, then plays a
 * single race and matches the output text. RaceRuleTests builds every component the race code
 * reaches under one inactive root, activates it once the fields are wired, and destroys it in
 * Dispose so each test starts from a new scene. Its tests set dice faces, racer states and ranks
 * directly, then read back lit tiles, turn order and rewards.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A single race, from the single button to the results, as a player plays it.
public class RaceTests
{
    /// <summary>
    /// ROLL already includes its click verb, while SINGLE and END are bare paths so they can be
    /// clicked or matched in output; GONE is the output line for the end button disappearing.
    /// </summary>
    const string SINGLE = "Canvas/MainPanel/btnSingle", ROLL = "click Canvas/GamePanel/DicePanel/btnRoll";
    const string END = "Canvas/GamePanel/DicePanel/btnEnd", GONE = "- " + END + " : [button]";

    /// <summary>
    /// Starts a game on the given seed, waits two seconds, taps once and waits two more, so the
    /// game has left the title. The caller owns the returned process and must dispose it.
    /// </summary>
    static GameProcess Select(string seed)
    {
        var game = GameProcess.Game("--seed " + seed);
        foreach (var command in new[] { "wait 2", "tap", "wait 2" })
            game.Send(command);
        return game;
    }

    [Fact]
    public void EndingEveryTurnLosesTheRaceAndCreditsThirdPlace()
    {
        // The seed makes the run repeatable; the third place and the rewards asserted below hold
        // for seed 5 as this loop plays it.
        using (var game = Select("5"))
        {
            game.Send("click Canvas/MainPanel/btnShop"); // the shop loads an ad video
            game.Send("click Canvas/ShopPopup/btnClose");
            game.Send("click " + SINGLE);
            // The waiting panel's back button appears within two seconds of the click and is gone
            // two seconds later, when START! and the player's racer name are shown.
            var waiting = game.Send("wait 2");
            Assert.Contains("+ Canvas/WaitingPanel/btnBack : [button]", waiting);
            var start = game.Send("wait 2");
            Assert.Contains("- Canvas/WaitingPanel/btnBack : [button]", start);
            Assert.Contains("+ Canvas/GamePanel/Start/txtStart : START!", start);
            Assert.Contains("+ Canvas/GamePanel/Progress/User0/txtName : Chick", start);
            // The landing sound may come in any of the first three two-second steps, so their
            // outputs are joined before the check.
            Assert.Contains("audio: land", waiting + start + game.Send("wait 2"));

            // The first turn runs out on the 15 s timer; the others end on the end button.
            game.Send(ROLL);
            // Three seconds after the roll, then fifteen with no action: the timer reads 0.0 and
            // the end button is gone, so that turn ended on the timer.
            game.Send("wait 3");
            var timeout = game.Send("wait 15");
            Assert.Contains("+ Canvas/GamePanel/DicePanel/txtTimer : 0.0", timeout);
            Assert.Contains(GONE, timeout);
            // Turns of 13 s: roll, end 3 s later, then 8 s for the opponents' turns, a second at a time.
            string race = "";
            // Traced: s = 3, 16, 29... click end; s = 13, 26... roll; every other step waits one
            // second, so each roll is ended three steps later. The loop stops once FINISH! has
            // appeared; if it never does, the 600 cap ends it and the assert fails.
            for (int s = 1; s < 600 && !race.Contains("FINISH!"); s++)
                race += game.Send(s % 13 == 0 ? ROLL : s % 13 == 3 ? "click " + END : "wait 1");
            Assert.Contains("+ Canvas/GamePanel/Finish/txtFinish : FINISH!", race);

            // Ten seconds after the finish the results are up with no HUD: third place shown as
            // "3. Chick", 1000 coins, a score of 1 and a video offer of 2000.
            game.Send("wait 10");
            var result = game.Send("screen");
            Assert.DoesNotContain("HUDPanel", result);
            foreach (var shown in new[] { "Rank2/txtName : 3. Chick", "Coin/txtCoin : 1000", "Score/txtScore : 1", "Video/txtAdCoin : 2000", "btnMain" })
                Assert.Contains("Canvas/ResultPanel/" + shown, result);

            // The first ad click is sent unchecked; by the end of the second click and the
            // two-second wait the ad button has gone, and a third click reports it is not
            // clickable.
            game.Send("click Canvas/ResultPanel/Video/btnAd");
            Assert.Contains("- Canvas/ResultPanel/Video/btnAd", game.Send("click Canvas/ResultPanel/Video/btnAd") + game.Send("wait 2"));
            Assert.Contains("not clickable", game.Send("click Canvas/ResultPanel/Video/btnAd"));
            game.Send("click Canvas/ResultPanel/btnMain");
            var main = game.Send("wait 3");
            Assert.Contains("+ " + SINGLE, main);
            // 3000 coins is the 1000 from the result plus the 2000 video offer, and the score
            // stays 1.
            Assert.Contains("Canvas/HUDPanel/txtCoin : 3000", main);
            Assert.Contains("Canvas/HUDPanel/txtScore : 1", main);
            Assert.DoesNotContain("ResultPanel", game.Send("screen"));
        }
    }

    [Fact]
    public void TappingLitTilesMovesYourRacerAndSpendsTheDice()
    {
        // The first seed whose first roll lights the first coin's tile (lane 0, row 2).
        GameProcess game = null;
        // Tries seeds 1 to 19: each starts a single race, rolls once, and is kept only if the
        // screen shows Tile06's icon; rejected processes are disposed before the next seed. If no
        // seed matches, game stays null and the first Send below throws.
        for (int seed = 1; game == null && seed < 20; seed++)
        {
            game = Select(seed.ToString());
            game.Send("click " + SINGLE);
            // As in the first test, the race has started within six seconds of the click, so the
            // roll that follows is the player's first.
            game.Send("wait 6");
            game.Send(ROLL);
            if (!game.Send("wait 3").Contains("Block00/Tiles/Tile06/Icon"))
            {
                game.Dispose();
                game = null;
            }
        }
        using (game)
        {
            // A tap on Tile04, which the seed search did not require to be lit, must not make the
            // racer jump.
            Assert.DoesNotContain("audio: jump", game.Send("tap GameScene/Block00/Tiles/Tile04") + game.Send("wait 1"));

            // The coin there is taken: your coins go up by one.
            string moved = game.Send("tap GameScene/Block00/Tiles/Tile06") + game.Send("wait 1"), lit;
            Assert.Contains("audio: coin", moved);
            Assert.Contains("+ Canvas/HUDPanel/txtCoin : 1", moved);

            // Each lit tile tapped takes one die; when none is lit the turn ends by itself.
            int moves = 1;
            // Takes the first line of the screen dump ending in "/Icon : *" and taps its tile; an
            // empty group means nothing is lit. The && skips moves++ when nothing is lit, and
            // moves++ < 6 compares before adding, so moves counts taps including the first. For
            // InRange(1, 5) to pass, the lit tiles must run out within five taps, one per die.
            while ((lit = Regex.Match(game.Send("screen"), @"^(GameScene/\S+)/Icon : \*", RegexOptions.Multiline).Groups[1].Value) != "" && moves++ < 6)
            {
                moved = game.Send("tap " + lit) + game.Send("wait 1");
                Assert.Contains("audio: jump", moved);
            }
            Assert.InRange(moves, 1, 5);
            // moved holds only the last tap's output, so the end button must disappear with the
            // final move.
            Assert.Contains(GONE, moved);

            // Leaving early (from the game, then from the waiting panel) goes back to select and stops the race.
            game.Send("click Canvas/GamePanel/btnBack");
            Assert.Contains("+ " + SINGLE, game.Send("wait 3"));
            game.Send("click " + SINGLE);
            game.Send("wait 1");
            game.Send("click Canvas/WaitingPanel/btnBack");
            // Six seconds after backing out is past the point where the race started in the first
            // test, so the missing GamePanel shows no race began.
            var back = game.Send("wait 6");
            Assert.Contains("- Canvas/WaitingPanel/btnBack : [button]", back);
            Assert.Contains("+ " + SINGLE, back);
            Assert.DoesNotContain("GamePanel", back + game.Send("screen"));
        }
    }
}

// The rules the race rests on, in-process on a small scene.
public class RaceRuleTests : IDisposable
{
    /// <summary>
    /// Every object of a test hangs under this root, so destroying it in Dispose removes the whole
    /// scene; it stays inactive until the constructor has wired all the fields.
    /// </summary>
    GameObject root = new GameObject("Race");
    DicePanel dice;
    GameScene scene;
    /// <summary>
    /// Indexed [lane, row]: rows 0 to 3 hold the block's twelve tiles and row 4 the map end's
    /// three.
    /// </summary>
    Tile[,] tiles = new Tile[3, 5];
    Character[] racers;
    ResultPanel result;

    /// <summary>
    /// Clears saved prefs and user data, then adds each manager and panel the race code reaches,
    /// filling their fields by hand. Engine.Load runs before the root is activated, and the map end
    /// is positioned only after activation.
    /// </summary>
    public RaceRuleTests()
    {
        root.SetActive(false);
        PlayerPrefs.DeleteAll();
        UserData.Clear();
        UserData.Current.FriendsCount = 0;
        Add<SpriteManager>("Sprites");
        // The sound manager is given a single clip, named "start".
        Add<SoundManager>("Sound").Sound = new[] { new SoundManager.SoundData("start", new AudioClip()) };
        Add<UIFade>("Fade");
        var main = Add<MainScene>("Main"); // an empty lineup: no friends
        main.tmCharacters = main.transform;
        Add<Camera>("Camera", Add<PlayerCamera>("Rig")).gameObject.AddComponent<Animator>();

        dice = Add<DicePanel>("Dice");
        // Array.ConvertAll over a new int array serves as a generator: five dice, each a child of
        // the dice panel, and then six face renderers under each die.
        dice.dice = Array.ConvertAll(new int[5], _ => Add<ColorDice>("Die", dice));
        foreach (var die in dice.dice)
            die.color = Array.ConvertAll(new int[6], _ => Add<SpriteRenderer>("Face", die));
        dice.imgStatus = Array.ConvertAll(new int[5], _ => Add<Image>("Status", dice));
        dice.imgResult = Array.ConvertAll(new int[5], _ => Add<UITweenRotate>("Result", dice).gameObject.AddComponent<Image>());
        dice.barTimer = Add<Slider>("Timer", dice);
        dice.objResult = Add<Image>("Results", dice).gameObject;
        dice.buttons = new[] { Add<Button>("Roll", dice).gameObject, Add<Button>("End", dice).gameObject };

        // A block of 4 rows x 3 lanes, the middle of row 2 an obstacle, then the map end as row 4.
        scene = Add<GameScene>("Board");
        scene.meshes = new Mesh[6];
        var block = Add<Block>("Block", scene);
        block.tmTiles = block.transform;
        // i % 3 is the lane and i / 3 the row, so i = 7 is lane 1, row 2, the only obstacle.
        for (int i = 0; i < 12; i++)
            tiles[i % 3, i / 3] = MakeTile(block, i == 7 ? Tile.eType.Obstacle : Tile.eType.Color);
        var end = Add<MapEnd>("End");
        end.tiles = new Tile[3];
        // The map end's tiles are the same objects as row 4 of the grid, so the reachability test
        // sees them through tiles.
        for (int i = 0; i < 3; i++)
            end.tiles[i] = tiles[i, 4] = MakeTile(end, Tile.eType.MapEnd);
        // Racer 0 is the Player and the other two are plain Characters; the turn test records
        // these array indexes.
        racers = new Character[] { Racer<Player>("Player"), Racer<Character>("A"), Racer<Character>("B") };
        scene.characters = racers;

        var menu = Add<MainPanel>("Menu");
        menu.scroller = Add<EnhancedUI.EnhancedScroller.EnhancedScroller>("Friends", menu);
        menu.buttons = new[] { Add<Animator>("Single", menu), Add<Animator>("Multi", menu) };
        menu.objHand = Add<Image>("Hand", menu).gameObject;
        Add<GPGSManager>("GPGS");
        result = Add<ResultPanel>("Result");
        // Each line stores the text component and also takes its transform, so both come from the
        // same child object.
        result.tmCoin = (result.txtCoin = Add<TextMeshProUGUI>("Coin", result)).transform;
        result.tmScore = (result.txtScore = Add<TextMeshProUGUI>("Score", result)).transform;
        result.tmVideo = (result.txtAdCoin = Add<TextMeshProUGUI>("Video", result)).transform;
        result.btnMain = Add<Button>("Main", result).gameObject;
        result.btnAd = new[] { Add<Button>("Ad", result).gameObject };
        result.rankings = Array.ConvertAll(new int[3], _ => Add<UIResultRanking>("Rank", result));

        Engine.Load();
        root.SetActive(true);
        end.SetPosition(1);
    }

    // Leaves no lit tile, routine or loading ad to the next test in this process.
    public void Dispose()
    {
        Tile.Clear();
        UnityEngine.Object.Destroy(root);
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<MovementEffects.Timing>().gameObject);
        // Clears AdMob's private static instance by reflection, so the next test's scene gets a
        // new one.
        typeof(AdMob).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// Creates a named object under parent, or under root when there is none, keeping its local
    /// position (worldPositionStays false), and returns the added component.
    /// </summary>
    T Add<T>(string name, Component parent = null) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent == null ? root.transform : parent.transform, false);
        return g.AddComponent<T>();
    }

    Tile MakeTile(Component parent, Tile.eType type)
    {
        var tile = Add<Tile>("Tile", parent);
        tile.gameObject.AddComponent<MeshFilter>();
        tile.icon = Add<SpriteRenderer>("Icon", tile);
        // The tile type is a private instance field, so it is set by reflection before the tile is
        // used.
        typeof(Tile).GetField("type", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tile, type);
        return tile;
    }

    /// <summary>
    /// A racer gets a "Model" child with a MeshFilter and a "Current" child with a SpriteRenderer.
    /// </summary>
    T Racer<T>(string name) where T : Character
    {
        var racer = Add<T>(name);
        Add<MeshFilter>("Model", racer);
        Add<SpriteRenderer>("Current", racer);
        return racer;
    }

    // The faces that point up (1 to 5 are colours 0 to 4).
    void Faces(params int[] faces)
    {
        // At least five faces must be passed; die i gets faces[i], and any values past the fifth
        // are ignored.
        for (int i = 0; i < 5; i++)
            dice.dice[i].value = faces[i];
    }

    /// <summary>
    /// With faces 1 to 5 and a racer at (x, y), Check must return true and light exactly the listed
    /// tiles. The scan walks rows in order and lanes within each row, so the expected strings
    /// follow that order. From (1,1) the obstacle at (1,2) stays dark, leaving only 0,2 and 2,2.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "1,1 0,2")]
    [InlineData(1, 1, "0,2 2,2")]
    [InlineData(2, 1, "1,1 2,2")]
    [InlineData(0, 3, "1,3 0,4 1,4 2,4")]
    [InlineData(1, 3, "0,4 1,4 2,4")]
    [InlineData(2, 3, "1,3 0,4 1,4 2,4")]
    public void CheckLightsTheTilesReachableFromEachLane(int x, int y, string reachable)
    {
        Faces(1, 2, 3, 4, 5);
        Assert.True(scene.Check(x, y));
        string lit = "";
        for (int i = 0; i < 15; i++)
            if (tiles[i % 3, i / 3].icon.gameObject.activeSelf)
                lit += " " + i % 3 + "," + i / 3;
        Assert.Equal(" " + reachable, lit);
    }

    /// <summary>
    /// Faces 1,3,1,4,5 put colour 0 on dice 0 and 2. CheckDice(0) gives 0, then 2 once die 0 is
    /// used, then -1 once both are used. Die 1 shows face 3, colour 2, so CheckDice(2) is 1, and no
    /// die shows face 2, so CheckDice(1) is -1.
    /// </summary>
    [Fact]
    public void ADieIsSpentOnce()
    {
        Faces(1, 3, 1, 4, 5);
        Assert.Equal(0, dice.CheckDice(0));
        dice.Use(0);
        Assert.Equal(2, dice.CheckDice(0));
        dice.Use(2);
        Assert.Equal(-1, dice.CheckDice(0));
        Assert.Equal(1, dice.CheckDice(2));
        Assert.Equal(-1, dice.CheckDice(1));
    }

    /// <summary>
    /// NextCharacter is called four times from the start and each new current racer's index is
    /// recorded. With no one finished the turns go 1 2 0 1; a finished racer is skipped, giving 1 2
    /// 1 2 without racer 0 and 2 0 2 0 without racer 1.
    /// </summary>
    [Theory]
    [InlineData(-1, "1 2 0 1")]
    [InlineData(0, "1 2 1 2")]
    [InlineData(1, "2 0 2 0")]
    public void TurnsPassOverFinishedRacers(int finished, string order)
    {
        if (finished >= 0)
            racers[finished].SetState(Character.eState.Finish);
        string turns = "";
        for (int i = 0; i < 4; i++)
        {
            scene.NextCharacter();
            turns += " " + Array.IndexOf(racers, Character.Current);
        }
        Assert.Equal(" " + order, turns);
    }

    /// <summary>
    /// Each row picks the mode through the main panel, sets tutorial 0 and the player's 0-based
    /// place, then checks both the shown and the stored coin and score. For example, single play in
    /// first place with the tutorial done gives 30 coins and 3 points, and multiplayer in third
    /// place with it not done gives 1000 coins and 2 points.
    /// </summary>
    [Theory]
    [InlineData(true, 0, true, 30, 3)]
    [InlineData(true, 1, true, 20, 2)]
    [InlineData(false, 0, true, 60, 6)]
    [InlineData(false, 2, false, 1000, 2)]
    public void ResultRewardsByPlaceAndMode(bool single, int place, bool tutorialDone, int coin, int score)
    {
        if (single)
            MainPanel.Instance.OnBtnSinglePlay();
        else
            MainPanel.Instance.OnBtnMultyPlay();
        UserData.Current.Tutorials[0] = tutorialDone;
        Player.Instance.Ranking = place;
        result.Show();
        Assert.Equal(coin.ToString(), result.txtCoin.text);
        Assert.Equal(score.ToString(), result.txtScore.text);
        Assert.Equal(coin, UserData.Current.Coin);
        Assert.Equal(score, UserData.Current.Score);
    }
}
