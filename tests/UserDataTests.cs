/*
 * Checks the saved player profile and the time formatter. UserData and UserDataManager keep their
 * values in PlayerPrefs. Each test begins from cleared prefs and a cleared current user. The tests
 * then check first-run defaults, indexed keys, change handlers, and that values read back after
 * the current user is rebuilt.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UserDataTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with empty prefs and no
    /// cached user.
    /// </summary>
    public UserDataTests()
    {
        PlayerPrefs.DeleteAll();
        UserData.Clear();
    }

    [Fact]
    public void NewUserStartsWithOneFriendAndAFullBoard()
    {
        var user = UserData.Current;
        Assert.Equal(1, user.FriendsCount);
        Assert.Equal(0, user.Friends[0]);
        // A new board holds 84 papers, and unfilled paper entries read -1.
        Assert.Equal(84, user.PpopkkiCount[0]);
        Assert.Equal(-1, user.Ppopkki[5]);
        Assert.False(user.Tutorials[UserData.TUTORIAL_SINGLE]);
        Assert.Equal(0, user.Coin);
        Assert.Equal(UserData.RollMaxBase, user.Rolls);
        Assert.Matches(@"^User\d{6}$", user.Name);
    }

    [Fact]
    public void IndexedValuesAreKeptUnderTheirOwnKeys()
    {
        var user = UserData.Current;
        // Index 3 is kept under key_friends_03, a two-digit key. Unset index 2 reads 0.
        user.Friends[3] = 5;
        user.Tutorials[1] = true;
        Assert.Equal(5, PlayerPrefs.GetInt("key_friends_03"));
        Assert.Equal(0, user.Friends[2]);
        Assert.True(user.Tutorials[1]);
        Assert.False(user.Tutorials[0]);
    }

    [Fact]
    public void IntHandlerHearsOnlyItsKey()
    {
        var heard = new List<int>();
        // The handler sees 7 and 8 but not the 9 written to another key.
        UserDataManager.AddIntValueChangedHandler("key_test_count", value => heard.Add(value));
        UserDataManager.SetInt("key_test_count", 7);
        UserDataManager.SetInt("key_test_other", 9);
        UserDataManager.SetInt("key_test_count", 8);
        Assert.Equal(new[] { 7, 8 }, heard);
    }

    [Fact]
    public void HighScoreFollowsOnlyAHigherScore()
    {
        var user = UserData.Current;
        user.Score = 12;
        // The score can fall, but the high score keeps the highest value set.
        user.Score = 4;
        Assert.Equal(4, user.Score);
        Assert.Equal(12, user.HighScore);
    }

    [Fact]
    public void ValuesSurviveANewCurrentUser()
    {
        var user = UserData.Current;
        string name = user.Name;
        user.PpopkkiCount[0]--;
        user.Coin = 250;
        TimeManager.BonusTime = 1234567890123L;
        string id = UserDataManager.GetUniqueID();

        // Clearing drops only the cached user. The new one reads the name, the 84 - 1 = 83 papers,
        // the coins, the bonus time and the ID back from prefs.
        UserData.Clear();
        Assert.NotSame(user, UserData.Current);
        Assert.Equal(name, UserData.Current.Name);
        Assert.Equal(83, UserData.Current.PpopkkiCount[0]);
        Assert.Equal(250, UserData.Current.Coin);
        Assert.Equal(1234567890123L, TimeManager.BonusTime);
        Assert.Equal(id, UserDataManager.GetUniqueID());
    }
}

public class TimeFormatTests
{
    public TimeFormatTests()
    {
        // The invariant culture keeps the date and number text the same on any machine.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Theory]
    [InlineData(90061L, TimeManager.TimeFormat.HM, "25:01")]
    [InlineData(3725L, TimeManager.TimeFormat.HMS, "01:02:05")]
    [InlineData(3725L, TimeManager.TimeFormat.MS, "02:05")]
    [InlineData(86400L, TimeManager.TimeFormat.Date, "1970-01-02")]
    [InlineData(90061L, TimeManager.TimeFormat.DateTime, "1970-01-02 01:01:01")]
    [InlineData(3725L, TimeManager.TimeFormat.Cooltime, "01:02:05")]
    [InlineData(125L, TimeManager.TimeFormat.Cooltime, "02:05")]
    [InlineData(42L, TimeManager.TimeFormat.Cooltime, "42")]
    [InlineData(0L, TimeManager.TimeFormat.Cooltime, "0.0")]
    public void FormatsWholeSeconds(long time, TimeManager.TimeFormat format, string expected)
    {
        Assert.Equal(expected, TimeManager.ToString(time, format));
    }

    [Fact]
    public void CooltimeOfFractionKeepsTheTenths()
    {
        // Below a minute, Cooltime keeps tenths. From a minute up, 60.5 drops the fraction and
        // prints 01:00. With no format given, time 0 prints as the epoch's date and time.
        Assert.Equal("0.4", TimeManager.ToString(0.4f, TimeManager.TimeFormat.Cooltime));
        Assert.Equal("01:00", TimeManager.ToString(60.5f, TimeManager.TimeFormat.Cooltime));
        Assert.Equal("1970-01-01 00:00:00", TimeManager.ToString(0L));
    }
}
