/*
 * Runs the game as a player would and checks the friend draw, the shop rows, free coins and gifts,
 * and the message popup. Most tests write a playerprefs.txt into a new folder, start a game
 * process, send it text commands and read back the lines it prints: "+ path : text" for a shown
 * element, "- path" for a hidden one, and "audio: name" for a sound. Progress is then checked by
 * reading the same prefs file back as "key=value" pairs. The last three tests drive the shop's
 * free-coin button, the purchase manager, the popup and a box-collider button directly in the
 * engine.
 */
using System.IO;
using System.Text.RegularExpressions;
using SoldeFen;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The friend draw, the shop and the message popup, each started as a player starts the game, then their rules.
public class ShopTests
{
    /// <summary>
    /// Drag command for one paper on the board, where {0} is the paper's single-digit index and {1}
    /// is the vertical drag distance.
    /// </summary>
    const string Paper = "drag Canvas/PpopkkiPanel/List/Grid/Paper0{0}/Image 0 {1}";
    /// <summary>
    /// Rows is the path prefix shared by the shop's coin and gift rows, and Gift1 clicks the first
    /// gift's buy button. Message is the start of the line the popup prints when its text is shown.
    /// </summary>
    const string Rows = "Canvas/ShopPopup/Coins/", Gift1 = "click " + Rows + "Gift1/btn", Message = "+ Canvas/MessagePopup/txtMessage : ";

    // A player with progress ("key=value" pairs of playerprefs.txt), started and taken to character select.
    static GameProcess Player(string prefs, string args = "--seed 1")
    {
        // Each player gets a fresh temporary folder, so prefs written by one test never reach
        // another.
        var folder = Directory.CreateTempSubdirectory("game").FullName;
        // The defaults come first so every player is already initialized and named. The caller's
        // pairs follow. For example, "key_user_coin=i600 " becomes "key_user_coin":"i600", with
        // the value's leading letter kept as the stored values use it.
        var json = Regex.Replace("key_user_initialized=i1 key_user_name=sUser000001 " + prefs, @"(\w+)=(\S+)\s*", "\"$1\":\"$2\",");
        // The trailing comma left by the last pair is trimmed before the braces close the JSON
        // object.
        File.WriteAllText(Path.Combine(folder, "playerprefs.txt"), "{" + json.TrimEnd(',') + "}");
        var game = GameProcess.Game(args, folder);
        // The player waits out the intro, taps the title and waits again, so each test starts on
        // character select.
        game.Send("wait 2");
        game.Send("tap");
        game.Send("wait 2");
        return game;
    }

    // The kept values as "key=value" pairs.
    static string Prefs(GameProcess game)
    {
        // This turns each "key": "value" member back into key=value. Braces and commas stay in the
        // text, so callers only check with Contains or Match.
        return Regex.Replace(File.ReadAllText(Path.Combine(game.Folder, "playerprefs.txt")), "\"(\\w+)\":\\s*\"([^\"]*)\"", "$1=$2");
    }

    [Fact]
    public void TearingAPaperRevealsTheNextFriend()
    {
        using (var game = Player("key_user_coin=i1000 key_tutorials_00=i1 key_ppopkki_count_00=i6"))
        {
            var open = game.Send("click Canvas/MainPanel/btnPpopkki");
            Assert.Contains("+ Canvas/PpopkkiPanel/txtTitle : PPOPKKI 6/6", open);
            Assert.Contains("+ Canvas/PpopkkiPanel/Hand/txtHand", open);
            // Before anything is drawn, the list is not scrollable. After the reveal, the same
            // scroll works.
            Assert.Contains("not scrollable", game.Send("scroll Canvas/PpopkkiPanel/List 0.5"));

            // Let go before it tears, it springs back: a second short drag does not tear either.
            Assert.DoesNotContain("tear", game.Send(string.Format(Paper, 0, -10)));
            game.Send("wait 1");
            Assert.DoesNotContain("tear", game.Send(string.Format(Paper, 0, -10)));
            game.Send("wait 1");
            // A 20-unit drag passes the tear threshold. The coin count falls from 1000 to 0, so
            // one tear costs 1000 coins.
            var tear = game.Send(string.Format(Paper, 0, -20));
            Assert.Contains("audio: tear", tear);
            Assert.Contains("+ Canvas/HUDPanel/txtCoin : 0", tear);

            var reveal = game.Send("wait 2");
            // The revealed friend's name is taken from the result text. An empty match means no
            // name was shown.
            var name = Regex.Match(reveal, @"\+ Canvas/PpopkkiPanel/Result/txtName : (\w+)").Groups[1].Value;
            Assert.NotEqual("", name);
            Assert.Contains("audio: new_friend", reveal);
            // There are two cells: the friend every player starts with, plus the new one.
            Assert.Contains("scroller Friends: 2 cells", reveal);
            // The count of papers left drops from 6 to 5 once the paper is torn.
            Assert.Contains("+ Canvas/PpopkkiPanel/txtTitle : PPOPKKI 5/6", reveal);
            Assert.Contains("- Canvas/PpopkkiPanel/Hand/txtHand", reveal);
            Assert.DoesNotContain("not scrollable", game.Send("scroll Canvas/PpopkkiPanel/List 0.5"));
            var prefs = Prefs(game);
            // The value stored for paper 0 is the friend now kept in the second friends slot.
            var drawn = Regex.Match(prefs, @"key_ppopkki_00=(i\d+)").Groups[1].Value;
            Assert.Contains("key_friends_01=" + drawn, prefs);
            Assert.Contains("key_friends_count=i2", prefs);
            Assert.Contains("key_tutorials_01=i1", prefs);

            // Without coins the paper stays on: "info", at most once a second.
            game.Send("click Canvas/PpopkkiPanel/Result/btnOK");
            // With no coins left, a tear-length drag only plays the info sound. A repeat straight
            // away stays silent.
            Assert.Contains("audio: info", game.Send(string.Format(Paper, 1, -20)));
            Assert.DoesNotContain("audio: info", game.Send(string.Format(Paper, 1, -20)));
            // The lineup has moved to its end and selected the new friend; the closed board can't be torn.
            game.Send("click Canvas/PpopkkiPanel/btnClose");
            game.Send("wait 1");
            Assert.Contains("MainScene/txtName : " + name, game.Send("screen"));
            // After the board closes, character select shows the drawn friend.
            Assert.Contains("not draggable", game.Send(string.Format(Paper, 1, -20)));
        }
    }

    [Fact]
    public void ShopFillsItsRowsGivesTheFreeCoinsAndBuysNothingUnpaid()
    {
        using (var server = GameProcess.Server())
        using (var game = Player("key_user_coin=i600", "--seed 1 --server " + server.Url))
        {
            var open = game.Send("click Canvas/MainPanel/btnShop");
            // The Coin2 row's name and price are printed on adjacent lines.
            Assert.Contains("Coins/Coin2/txtName : 5000 coins\n+ Canvas/ShopPopup/Coins/Coin2/txtPrice : $3.99", open);
            Assert.Contains("+ " + Rows + "Gift2/txtPrice : 2,000", open);
            // The free row reads FREE!! after the 1.5 s wait.
            Assert.Contains("+ " + Rows + "Coin0/txtPrice : FREE!!", game.Send("wait 1.5"));

            game.Send("click " + Rows + "Coin0/btn");
            var watched = game.Send("wait 2");
            // Taking the free coins raises 600 to 700, so one free reward is 100 coins.
            Assert.Contains("+ Canvas/HUDPanel/txtCoin : 700", watched);
            // The row now counts down five minutes: 00:04:5x after about two seconds.
            Assert.Matches(@"Coin0/txtPrice : 00:04:5\d", watched);
            Assert.Contains("key_free_coin_count=i1", Prefs(game));

            // Reset makes the wait end 3 s from now; it ends by itself as the clock ticks.
            game.Send("click Canvas/ShopPopup/btnResetCooltime");
            // After the reset, the countdown is under ten seconds.
            Assert.Contains("Coin0/txtPrice : 00:00:0", game.Send("wait 1"));
            // Once the wait runs out while the shop is open, the row reads Loading... rather than
            // FREE!!. Reopening the shop shows FREE!! again.
            Assert.Contains("+ " + Rows + "Coin0/txtPrice : Loading...", game.Send("wait 3"));

            // Buying a paid pack without an initialized store leaves the coin text untouched.
            var unpaid = game.Send("click " + Rows + "Coin1/btn");
            Assert.Contains("Not initialized", unpaid);
            Assert.DoesNotContain("txtCoin", unpaid);

            game.Send("click Canvas/ShopPopup/btnClose");
            game.Send("click Canvas/MainPanel/btnShop");
            Assert.Contains("+ " + Rows + "Coin0/txtPrice : FREE!!", game.Send("wait 1.5"));
            game.Send("click " + Rows + "Gift1/btnFree");
            var gift = game.Send("wait 2");
            Assert.Contains(Message + "Got free gift", gift);
            // The free gift starts a four-hour wait, which reads 03:59:5x after about two seconds.
            Assert.Matches(@"Gift1/btnFree/txtFree : 03:59:5\d", gift);
            Assert.Contains("key_gift_slot_00=i1", Prefs(game));
            game.Send("click Canvas/MessagePopup/btnOK");
            // This button adds 10000 coins: 700 + 10000 = 10700.
            Assert.Contains("+ Canvas/HUDPanel/txtCoin : 10700", game.Send("click Canvas/ShopPopup/btnCoin10000"));
        }
    }

    [Fact]
    public void MessagePopupShowsTheShopsAnswerAndOKClosesIt()
    {
        // This player has no coins, so any gift purchase is refused.
        using (var game = Player(""))
        {
            game.Send("click Canvas/MainPanel/btnShop");
            var shown = game.Send(Gift1);
            Assert.Contains(Message + "Not enough coin", shown);
            Assert.Contains("btnOK : [button]", shown);
            // The one-button style hides Cancel, so clicking it is refused.
            Assert.DoesNotContain("btnCancel", shown);
            Assert.Contains("not clickable", game.Send("click Canvas/MessagePopup/btnCancel"));
            // OK hides the message, and the same purchase shows it again.
            Assert.Contains("- Canvas/MessagePopup/txtMessage : Not enough coin", game.Send("click Canvas/MessagePopup/btnOK"));
            Assert.Contains(Message + "Not enough coin", game.Send(Gift1));
        }
    }

    /// <summary>
    /// The tear threshold lies between a 12-unit and a 14-unit drag. Past it, a tear needs at least
    /// 1000 coins: 999 only plays the info sound, and the coins stay.
    /// </summary>
    [Theory]
    [InlineData(1000, -12, "", "1000")]
    [InlineData(1000, -14, "audio: tear", "0")]
    [InlineData(999, -14, "audio: info", "999")]
    public void APaperTearsPastTheThresholdOnlyWith1000Coins(int coins, int dy, string sound, string left)
    {
        using (var game = Player("key_tutorials_00=i1 key_tutorials_01=i1 key_user_coin=i" + coins))
        {
            game.Send("click Canvas/MainPanel/btnPpopkki");
            // A short wait lets the board open before the drag.
            game.Send("wait 0.1");
            var drag = game.Send(string.Format(Paper, 0, dy));
            // Contains("") is always true, so this line checks that the short drag makes no sound
            // at all.
            Assert.Equal(sound != "", drag.Contains("audio:"));
            Assert.Contains(sound, drag);
            Assert.Contains("Canvas/HUDPanel/txtCoin : " + left, game.Send("screen"));
        }
    }

    /// <summary>
    /// Buying Gift1 takes 600 coins down to 100 and stores the gift in the lowest empty slot. In
    /// the second case slots 00 and 02 are taken, so 01 gets it. When all four slot keys are set,
    /// even to 0, the shop answers "No empty slot" and nothing changes.
    /// </summary>
    [Theory]
    [InlineData("", "Purchased", "key_gift_slot_00=i1")]
    [InlineData("key_gift_slot_00=i2 key_gift_slot_02=i3", "Purchased", "key_gift_slot_01=i1")]
    [InlineData("key_gift_slot_00=i0 key_gift_slot_01=i0 key_gift_slot_02=i0 key_gift_slot_03=i0", "No empty slot", "key_gift_slot_03=i0")]
    public void AGiftGoesIntoTheFirstEmptySlot(string slots, string message, string slot)
    {
        using (var game = Player("key_user_coin=i600 " + slots))
        {
            game.Send("click Canvas/MainPanel/btnShop");
            var bought = game.Send(Gift1);
            Assert.Contains(Message + message, bought);
            // The coins fall to 100 only when the purchase succeeds.
            Assert.Equal(message == "Purchased", bought.Contains("+ Canvas/HUDPanel/txtCoin : 100"));
            Assert.Contains(slot, Prefs(game));
        }
    }

    // The clock starts at the last played time, 10000, and reads 10005 when the shop opens.
    [Theory]
    [InlineData(0, "00:04:55", "00:04:52")]
    [InlineData(294, "00:00:01", "FREE!!")]
    [InlineData(295, "Loading...", "FREE!!")]
    public void TheFreeCoinWaitsFiveMinutesAfterTheLastOne(int ago, string atOpen, string later)
    {
        // The last free coin was taken "ago" seconds before 10000. With 10005 at opening, the time
        // left is 300 - ago - 5. That gives 295 (00:04:55) for ago 0, 1 for ago 294, and 0
        // (Loading...) for ago 295. Three seconds later it reads 292, or FREE!!.
        using (var game = Player("last_played_time=s10000 key_last_free_coin_time=s" + (10000 - ago)))
        {
            Assert.Contains("Coin0/txtPrice : " + atOpen, game.Send("click Canvas/MainPanel/btnShop"));
            Assert.Contains("Coin0/txtPrice : " + later, game.Send("wait 3"));
        }
    }

    [Fact]
    public void AFailedVideoLeavesTheFreeCoinFree()
    {
        PlayerPrefs.DeleteAll();
        UserData.Clear();
        // The clock is started at 1000 before the shop button is made and clicked.
        UserDataManager.SetLong("last_played_time", 1000);
        Engine.Load();
        var go = new GameObject("shop");
        go.AddComponent<TimeManager>();
        go.AddComponent<UIShopCoin>().OnBtnClicked();
        Object.Destroy(go);
        // 700 is 1000 minus the 300-second wait, so the wait is already over and the coin stays
        // free. No coins are given.
        Assert.Equal(700, AppData.LastFreeCoinTime);
        Assert.Equal(0, UserData.Current.Coin);
    }

    [Theory]
    [InlineData(true, 5000)]
    [InlineData(false, 0)]
    public void AnApprovedPurchaseAddsThePacksCoins(bool approve, int coins)
    {
        PlayerPrefs.DeleteAll();
        UserData.Clear();
        // The test store approves or refuses each purchase as this flag says.
        UnityPurchasing.SetTestStore(approve);
        Engine.Load();
        var go = new GameObject("iap");
        var iap = go.AddComponent<InAppPurchaseManager>();
        bool paid = false;
        // The callback runs only on approval, and the 5000-coin pack then adds exactly 5000.
        iap.Buy("blockyfriends_coin_5000", () => paid = true);
        Object.Destroy(go);
        Assert.Equal(coins, UserData.Current.Coin);
        Assert.Equal(approve, paid);
    }

    [Fact]
    public void MessageHandlersRunOnceAndAnOpenPopupBlocksBoxColliderTaps()
    {
        Engine.Load();
        var camera = new GameObject("camera");
        camera.AddComponent<Camera>().tag = "MainCamera";
        var box = new GameObject("box");
        // The box sits 5 units in front of the camera, so a touch at its screen point hits its
        // collider.
        box.transform.position = new Vector3(0f, 0f, 5f);
        box.AddComponent<BoxCollider>();
        var button = box.AddComponent<UIBoxColliderButton>();
        button.OnClick = new UnityEvent();
        int taps = 0, ok = 0, cancel = 0;
        button.OnClick.AddListener(() => taps++);
        var popup = new GameObject("popup").AddComponent<MessagePopup>();
        popup.txtMessage = new GameObject("text").AddComponent<Text>();
        popup.btnCancel = new GameObject("cancel");
        UnityAction tap = () =>
        {
            // The box's world position is turned into a screen touch, and one engine frame is run
            // to handle it.
            Input.SetTouch(Camera.main.WorldToScreenPoint(box.transform.position));
            Engine.Frame();
        };

        MessagePopup.Show("Sure?", MessagePopup.eButtonStyle.OKCancel, () => ok++, () => cancel++);
        Assert.True(popup.btnCancel.activeSelf);
        // While the popup is open, the tap does not reach the button.
        tap();
        Assert.Equal(0, taps);
        popup.OnBtnOK();
        // A second OK does nothing more: the handler has run once and no popup is left open.
        popup.OnBtnOK();
        Assert.Equal((1, 0, 0), (ok, cancel, BasePopupList.PopupCount));
        tap();
        Assert.Equal(1, taps);

        MessagePopup.Show("Leave?", MessagePopup.eButtonStyle.OKCancel, () => ok++, () => cancel++);
        // The close message runs the cancel handler. A later Cancel runs nothing again, because
        // the popup is already hidden.
        popup.SendMessage("OnBtnClose");
        Assert.Equal((1, 1), (ok, cancel));
        popup.OnBtnCancel();
        Assert.Equal((1, 1), (ok, cancel));
        Assert.False(popup.gameObject.activeSelf);
        // Show with only a message uses the one-button style, which hides Cancel.
        MessagePopup.Show("Done");
        Assert.False(popup.btnCancel.activeSelf);
        popup.OnBtnOK();
        Assert.Equal((1, 1, 0), (ok, cancel, BasePopupList.PopupCount));

        // The objects made here are destroyed so the scene is left empty for later tests.
        foreach (var g in new[] { camera, box, popup.gameObject, popup.txtMessage.gameObject, popup.btnCancel })
            Object.Destroy(g);
    }
}
