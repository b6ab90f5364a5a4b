/*
 * Drives the game through GameRun to check the lobby popups: the daily reward and the start
 * notice, the shop and its purchases, help, and the review prompt. Each test starts its own
 * GameRun on a fresh temp data folder and reads state back from the text the host prints for a
 * path, so assertions match path and quoted-label fragments. Passing an earlier run's DataDir to a
 * new GameRun restarts the game on the same saved data to check what persists, and SaveTimesAsOf
 * edits that saved data between runs. The store's paid answer is static, so it is reset in a
 * finally block.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The popups (jobs 22-26): daily reward, notices, shop and purchases, help, review.</summary>
public class PopupTests
{
    private const string Daily = "UIRoot/Popups/Daily/Popup";
    private const string Notice = "UIRoot/Popups/Notice/Popup";
    private const string Shop = "UIRoot/Popups/Shop/Popup";
    private const string Review = "UIRoot/Popups/Review";
    /// <summary>
    /// The order is shared: index 0 is hint, 1 undo, 2 shuffle, both in TakeDaily's granted array
    /// and in AssertCountsInPlay's expected counts.
    /// </summary>
    private static readonly string[] Items = { "Hint", "Undo", "Shuffle" };

    /// <summary>Reads what the shown daily reward offers (hints, undos, shuffles) and takes it with OK.</summary>
    private static int[] TakeDaily(GameRun run)
    {
        // Each quoted label such as "3 Hints" adds 3 to slot 0, and labels for the same item add
        // up, so "2 Hints" and "3 Hints" give 5. The pattern admits only the three names in Items,
        // so IndexOf always finds a slot.
        int[] granted = new int[3];
        foreach (Match m in Regex.Matches(run.Shown(Daily), "\"(\\d+) (Hint|Undo|Shuffle)s\""))
        {
            granted[Array.IndexOf(Items, m.Groups[2].Value)] += int.Parse(m.Groups[1].Value);
        }
        // A popup that offers nothing fails the test here, before OK is tapped.
        Assert.True(granted[0] + granted[1] + granted[2] > 0);
        run.Do("tap " + Daily + "/Ok", "wait 1");
        return granted;
    }

    /// <summary>Deals a game and asserts the item counts its buttons show.</summary>
    private static void AssertCountsInPlay(GameRun run, int hint, int undo, int shuffle)
    {
        // The counts are read from the in-play HUD, so a bare tap on the lobby deals a game first.
        run.Do("tap", "wait 3");
        string shown = run.Shown("UIRoot/HUD/GameButtons");
        int[] counts = { hint, undo, shuffle };
        for (int i = 0; i < 3; i++)
        {
            // Matches the printed form Hint/Count "12", so 10 hints plus a daily grant of 2 must
            // show exactly 12.
            Assert.Contains(Items[i] + "/Count \"" + counts[i] + "\"", shown);
        }
    }

    /// <summary>Moves the saved next-reward and next-notice times back, as a player back more than a day late finds them.</summary>
    private static void SaveTimesAsOf(DateTime time)
    {
        // Reads PlayerData through the game's own EncryptedPlayerPrefs and ConvertData, edits the
        // JSON text, then writes it back the same way, so the next GameRun on this data folder
        // loads the edited times.
        string json = (string)ConvertData.LoadData(EncryptedPlayerPrefs.GetString("PlayerData"));
        // Both the _dailyTime and _noticeTime numbers become time's tick count. A field that is
        // absent from the JSON stays absent.
        json = Regex.Replace(json, "\"(_dailyTime|_noticeTime)\":\\s*\\d+", m => "\"" + m.Groups[1].Value + "\":" + time.Ticks);
        EncryptedPlayerPrefs.SetString("PlayerData", ConvertData.SaveData(json));
    }

    [Fact]
    public void Job22_DailyRewardGrantsItsItems()
    {
        // daily is false so the reward popup stays open for the test to read.
        GameRun run = GameRun.Lobby(null, false);
        Assert.Contains("\"Daily Reward\"", run.Shown(Daily));
        int[] granted = TakeDaily(run);
        Assert.DoesNotContain(Daily, run.Shown("UIRoot/Popups/Daily"));
        // Each item starts at 10 for a new player, and the reward adds to that.
        AssertCountsInPlay(run, 10 + granted[0], 10 + granted[1], 10 + granted[2]);
    }

    [Fact]
    public void DailyRewardIsDueOnceADay()
    {
        GameRun first = GameRun.Lobby(null, false);
        TakeDaily(first);

        // Started again the same day: neither the notice nor the reward is due.
        GameRun again = new GameRun(first.DataDir).ToLobby();
        Assert.DoesNotContain(Notice, again.Shown("UIRoot/Popups/Notice"));
        Assert.DoesNotContain(Daily, again.Shown("UIRoot/Popups/Daily"));

        // Back more than a day after the reward came due: the notice, then the reward again.
        SaveTimesAsOf(DateTime.UtcNow.AddHours(-25));
        // Lobby closes the notice if it is up, so only the reward popup is left for Shown(Daily).
        GameRun later = GameRun.Lobby(first.DataDir, false);
        Assert.Contains("\"Daily Reward\"", later.Shown(Daily));

        // Taken late one evening, the next day skipped: back the day after, before that hour, it is due again.
        TakeDaily(later);
        // The saved times are set to ten minutes short of a full day ago; the reward must be due
        // again all the same.
        SaveTimesAsOf(DateTime.UtcNow.AddDays(-1).AddMinutes(10));
        Assert.Contains("\"Daily Reward\"", GameRun.Lobby(first.DataDir, false).Shown(Daily));
    }

    [Fact]
    public void Job23_NoticeOpensItsLinkOnceADay()
    {
        // A plain ToLobby, not GameRun.Lobby, leaves the notice open so the test can tap its
        // image.
        GameRun run = new GameRun().ToLobby();
        Assert.Contains(Notice + "/Image", run.Shown(Notice));
        run.Do("tap " + Notice + "/Image");
        // Opening the link prints a [url] line, and Printed searches all output since the start.
        Assert.True(run.Printed("[url] https://www.example.com/solitaire/notice/1"));
        run.Do("tap " + Notice + "/Close", "wait 2");
        Assert.DoesNotContain(Notice, run.Shown("UIRoot/Popups/Notice"));
        // Closing the notice brings up the reward that is due next.
        Assert.Contains("\"Daily Reward\"", run.Shown(Daily));

        // The reward left untaken: the notice still is not shown twice that day, the reward is.
        GameRun again = new GameRun(run.DataDir).ToLobby();
        Assert.DoesNotContain(Notice, again.Shown("UIRoot/Popups/Notice"));
        Assert.Contains("\"Daily Reward\"", again.Shown(Daily));
    }

    [Fact]
    public void Job24_ShopShowsPricesAndAsksTheStore()
    {
        GameRun run = GameRun.Lobby(null, false);
        TakeDaily(run);
        run.Do("tap UIRoot/HUD/BottomButtons/Shop", "wait 1");
        string shown = run.Shown(Shop);
        Assert.Contains("NoAds/Price \"$1.99\"", shown);
        Assert.Contains("Hint5/Price \"$0.99\"", shown);
        Assert.Contains("Special/Price \"$9.99\"", shown);

        run.Do("tap " + Shop + "/Hint5", "wait 1");
        Assert.Contains("\"Buy 5 hints?\"", run.Shown("MessagePanel"));
        run.Do("tap MessagePanel/Yes", "wait 1");
        // By default Store.InAppStore answers not paid, so the purchase is only asked for and
        // printed.
        Assert.True(run.Printed("[store] purchase solhint5 -> not paid"));

        run.Do("tap " + Shop + "/Close", "wait 1");
        Assert.DoesNotContain(Shop, run.Shown("UIRoot/Popups/Shop"));
    }

    [Fact]
    public void PurchaseGrantsItsPackOnlyWhenPaid()
    {
        GameRun run = GameRun.Lobby(null, false);
        int[] daily = TakeDaily(run);
        run.Do("tap UIRoot/HUD/BottomButtons/Shop", "wait 1");

        // The unpaid Hint5 must grant nothing, which the final counts below check.
        run.Do("tap " + Shop + "/Hint5", "wait 1", "tap MessagePanel/Yes", "wait 1");
        run.Do("tap " + Shop + "/NoAds", "wait 1", "tap MessagePanel/Yes", "wait 1");
        Assert.True(run.Printed("[store] purchase solnoads -> not paid"));
        // An unpaid NoAds keeps its price label.
        Assert.Contains("NoAds/Price \"$1.99\"", run.Shown(Shop));

        // AnswersPaid is static and the tests run one at a time; the finally resets it even when a
        // tap's assertion throws.
        Store.InAppStore.AnswersPaid = true;
        try
        {
            run.Do("tap " + Shop + "/Undo5", "wait 1", "tap MessagePanel/Yes", "wait 1");
            run.Do("tap " + Shop + "/NoAds", "wait 1", "tap MessagePanel/Yes", "wait 1");
        }
        finally
        {
            Store.InAppStore.AnswersPaid = false;
        }
        Assert.True(run.Printed("[store] purchase solundo5 -> paid"));
        Assert.Contains("NoAds/Price \"Purchased\"", run.Shown(Shop));

        run.Do("tap " + Shop + "/Close", "wait 1");
        // Only Undo5 was paid, so undo is 15 plus the daily undos, while hint and shuffle stay at
        // 10 plus the daily grant.
        AssertCountsInPlay(run, 10 + daily[0], 15 + daily[1], 10 + daily[2]);
    }

    [Fact]
    public void Job25_HelpOpensClosesAndStopsTheClock()
    {
        GameRun run = GameRun.Lobby(null, false);
        TakeDaily(run);
        // In play the game's time stands still while help is open.
        run.Do("tap", "wait 4", "tap UIRoot/HUD/GameButtons/Help");
        Assert.Contains("UIRoot/Popups/Help/Popup/Close", run.Shown("UIRoot/Popups/Help"));
        // The clock label is read on both sides of a 3 s wait; equal text means time stood still
        // while help was open.
        string before = run.Shown("UIRoot/TopInfo/Time/Label");
        run.Do("wait 3");
        Assert.Equal(before, run.Shown("UIRoot/TopInfo/Time/Label"));
        run.Do("tap UIRoot/Popups/Help/Popup/Close", "wait 2");
        Assert.DoesNotContain("UIRoot/Popups/Help/Popup", run.Shown("UIRoot/Popups/Help"));
        // After help closes and 2 s pass, the label must differ, which shows that the clock runs
        // again.
        Assert.NotEqual(before, run.Shown("UIRoot/TopInfo/Time/Label"));
    }

    [Fact]
    public void Job26_ReviewOnEveryThirdFinishedGameRateOpensMarket()
    {
        // With DearLevels as build costs, won points never fill a build level during the three
        // wins.
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = GameRun.DearLevels, () =>
        {
            GameRun run = GameRun.Deal().Win();
            Assert.DoesNotContain("Review/Popup", run.Next().Win().Shown(Review));
            // Win, then Next().Win() twice: the second finished game shows no review popup and the
            // third shows Rate.
            Assert.Contains("Review/Popup/Rate", run.Next().Win().Shown(Review));
            run.Do("tap " + Review + "/Popup/Rate", "wait 1");
            Assert.True(run.Printed("[url] market://details?id=com.example.solitaire"));
            Assert.DoesNotContain("Review/Popup", run.Shown(Review));
        });
    }

    [Fact]
    public void ReviewLaterAsksAgainNeverStopsForGood()
    {
        GameRun run = GameRun.Lobby();
        foreach (string answer in new[] { "Later", "Never" })
        {
            // CheckReview is called directly three times each round: after two calls there is no
            // popup, the third shows it. Because the loop repeats after Later, the same three
            // calls must ask again.
            StageManager.Instance.CheckReview();
            StageManager.Instance.CheckReview();
            Assert.DoesNotContain("Review/Popup", run.Shown(Review));
            StageManager.Instance.CheckReview();
            Assert.Contains("Review/Popup/" + answer, run.Shown(Review));
            run.Do("tap " + Review + "/Popup/" + answer, "wait 1");
            // No [url] line has been printed since the start, so neither answer opens the market.
            Assert.False(run.Printed("[url]"));
            Assert.DoesNotContain("Review/Popup", run.Shown(Review));
        }
        // A restart on the same data: after Never, three more calls still show nothing, so the
        // answer was saved.
        run = GameRun.Lobby(run.DataDir);
        for (int i = 0; i < 3; i++)
        {
            StageManager.Instance.CheckReview();
        }
        Assert.DoesNotContain("Review/Popup", run.Shown(Review));
    }
}
