/*
 * Checks the game's calls to outside services (ads, store, social sign-in, share, Facebook,
 * analytics and the online database) through the tagged lines the host prints, such as "[ad] ..."
 * or "[share] ...". Each test drives a GameRun from the lobby, and some change GameInfo values
 * through GameRun.WithDatabase so that a rule can be reached within a few deals. The commands
 * "focus off" then "focus on" make the game lose and regain focus, which is when the return-time
 * interstitial and the share reward are checked. The store's static paid answer is set only inside
 * try blocks and reset in finally.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 20, 21, 27–31: rewarded and interstitial ads, banner, games services, share, Facebook, analytics.</summary>
public class ServiceTests
{
    private const string Panel = "GameManager/SystemUIRoot/MessagePanel";

    [Fact]
    public void Job20_RewardedAdGrantsFreePointsAndStartsCooldown()
    {
        GameRun run = GameRun.Lobby();
        // With no cooldown running, the button offers 2,000 points; after the ad its label turns
        // into a two-digit mm:ss countdown.
        Assert.Contains("\"+2,000\"", run.Shown("UIRoot/HUD/Lobby/AdsPoint"));
        run.Do("tap UIRoot/HUD/Lobby/AdsPoint", "wait 1");
        Assert.True(run.Printed("[ad] adcolony shown"));
        Assert.Contains("You got 2000 points!", run.Shown(Panel));
        Assert.Matches(new Regex("AdsPoint/Label \"\\d\\d:\\d\\d\""), run.Shown("UIRoot/HUD/Lobby/AdsPoint"));
    }

    [Fact]
    public void Job27_BannerAndInterstitialOnReturnUnlessNoAdsBought()
    {
        // FocusAdmobNewDelay is set to 0 so that the first return to focus in this test can show
        // the interstitial.
        GameRun.WithDatabase(info => info["Aos"]["FocusAdmobNewDelay"] = 0, () =>
        {
            GameRun run = GameRun.Lobby();
            Assert.True(run.Printed("[ad] banner shown"));
            run.Do("focus off", "wait 1", "focus on", "wait 1");
            Assert.True(run.Printed("[ad] interstitial shown"));

            // Static state shared with later tests; the finally puts it back even when a tap
            // fails.
            Store.InAppStore.AnswersPaid = true;
            try
            {
                run.Do("tap UIRoot/HUD/BottomButtons/Shop", "wait 1", "tap UIRoot/Popups/Shop/Popup/NoAds", "wait 1", "tap " + Panel + "/Yes", "wait 2");
            }
            finally
            {
                Store.InAppStore.AnswersPaid = false;
            }
            Assert.True(run.Printed("[store] purchase solnoads -> paid"));
            // Clearing Lines makes the next Printed check see only output printed after the
            // purchase.
            run.Lines.Clear();
            run.Do("tap UIRoot/Popups/Shop/Popup/Close", "wait 1", "focus off", "wait 1", "focus on", "wait 1");
            Assert.False(run.Printed("[ad] interstitial shown"));
            // A restart on the same data shows no banner, so the NoAds purchase was saved.
            GameRun again = new GameRun(run.DataDir).ToLobby();
            Assert.False(again.Printed("[ad] banner shown"));
        });
    }

    [Fact]
    public void InterstitialOnEveryFullBannerCountPlusOneDeal()
    {
        // With the stock database only deal 4 follows an interstitial; with FullBannerCount 1,
        // deals 2 and 4 do, so an ad comes every FullBannerCount + 1 deals.
        Assert.Equal("4", AdDeals(3));
        GameRun.WithDatabase(info => info["Aos"]["FullBannerCount"] = 1, () => Assert.Equal("2,4", AdDeals(1)));
    }

    /// <summary>Deals 4 games (a tap on the lobby, then Retry) and lists the deals an interstitial came before.</summary>
    private static string AdDeals(int fullBannerCount)
    {
        GameRun run = GameRun.Lobby();
        System.Collections.Generic.List<int> shown = new System.Collections.Generic.List<int>();
        for (int deal = 1; deal <= 4; deal++)
        {
            // Lines is cleared before each deal, so an interstitial is credited to the deal whose
            // taps printed it.
            run.Lines.Clear();
            if (deal == 1)
            {
                run.Do("tap", "wait 3");
            }
            else
            {
                // Deals 2 to 4 go through Pause and Retry rather than back to the lobby.
                run.Do("tap UIRoot/HUD/GameButtons/Pause", "wait 1", "tap UIRoot/Popups/Pause/Retry", "wait 3");
            }
            if (run.Printed("[ad] interstitial shown"))
            {
                shown.Add(deal);
            }
        }
        // Gives for example "2,4", or an empty string when no deal had an ad.
        return string.Join(",", shown);
    }

    [Fact]
    public void Job21_EveryThirdNewGameWithPointsAnAdDoublesThem()
    {
        GameRun run = GameRun.Lobby().Do("tap", "wait 4");
        for (int game = 1; game <= 4; game++)
        {
            for (int column = 0; column < 7; column++)
            {
                // Column c's face-up card is reached by nesting c CARD(Clone) children under
                // CARD(Clone)#c; for column 2 that is CARD(Clone)#2/CARD(Clone)/CARD(Clone).
                StringBuilder path = new StringBuilder("UIRoot/CardTable/CARD(Clone)#").Append(column);
                for (int i = 0; i < column; i++)
                {
                    path.Append("/CARD(Clone)");
                }
                // Host.Run is called outside Do, so its result is not asserted and a tap that hits
                // nothing does not fail the test.
                run.Host.Run("tap " + path);
                run.Do("wait 1");
            }
            run.Do("tap UIRoot/HUD/GameButtons/NewGame", "wait 1");
            // The first three NewGame taps must not offer doubling and each one is started; the
            // fourth must show the DoublePoint popup that is read after the loop.
            if (game < 4)
            {
                Assert.DoesNotContain("DoublePoint/Popup", run.Shown("UIRoot/Popups/DoublePoint"));
                run.Do("tap UIRoot/Popups/NewGame/Popup/Start", "wait 8");
                // Job 15's ad path: the ad switches the draw mode (3 -> 1 -> 3 -> 1).
                Assert.Contains(game % 2 == 1 ? "Mode \"1\"" : "Mode \"3\"", run.Shown("UIRoot/TopInfo/Score/Mode"));
            }
        }
        // The label is parsed without its comma, so "1,234" gives 1234, and after the ad the score
        // must read "2,468", formatted by #,##0.
        int points = int.Parse(run.Label("UIRoot/Popups/DoublePoint/Popup/Point").Replace(",", ""));
        Assert.True(points > 0);
        run.Do("tap UIRoot/Popups/DoublePoint/Popup/Watch", "wait 1");
        Assert.True(run.Printed("[ad] adcolony shown"));
        Assert.Contains("\"" + (2 * points).ToString("#,##0") + "\"", run.Shown("UIRoot/TopInfo/Score/Label"));
        // The NewGame popup is still open after the ad.
        Assert.Contains("NewGame/Popup/Start", run.Shown("UIRoot/Popups/NewGame"));
    }

    [Fact]
    public void Job28_LeaderboardAndAchievementsAfterSignIn()
    {
        GameRun run = GameRun.Lobby();
        Assert.True(run.Printed("[social] signed in"));
        run.Do("tap UIRoot/HUD/BottomButtons/Ranking", "wait 1", "tap UIRoot/HUD/BottomButtons/Achieve", "wait 1");
        Assert.True(run.Printed("[social] leaderboard opened"));
        Assert.True(run.Printed("[social] achievements opened"));
    }

    [Fact]
    public void Job29_ShareSendsBoardPictureAndRewardsOnReturn()
    {
        GameRun run = GameRun.Lobby();
        Assert.Contains("Share/Icon", run.Shown("UIRoot/HUD/BottomButtons"));
        run.Do("tap UIRoot/HUD/BottomButtons/Share", "wait 1");
        // The share line holds text, the market details link, more text and an image size such as
        // 720x1280, separated by "|".
        Assert.Matches(new Regex(@"\[share\] .+ \| market://details\?id=com\.example\.solitaire \| .+ / image \d+x\d+"), string.Join("\n", run.Lines));
        // Only on the return to focus after sharing are the 100 points granted.
        run.Do("focus off", "wait 1", "focus on", "wait 1");
        Assert.Contains("You got 100 points!", run.Shown(Panel));
    }

    [Fact]
    public void ShareAfterWinAddsRewardToWonPoints()
    {
        // Build level 0's first cost drops to 10000 while the rest stay out of reach, so the first
        // building's progress is a percentage of 10000; 55% means 5,500 to 5,599 points.
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = "10000,90000,90000,90000,90000,90000,90000,90000,90000", () =>
        {
            GameRun run = GameRun.Deal().Win(false);
            // Win(false) leaves the result popup open, and it must offer no share button.
            Assert.DoesNotContain("Result/Share", run.Shown("UIRoot/Popups/Result"));
            run.Do("tap UIRoot/Popups/Result/Ok", "wait 10", "tap UIRoot/HUD/BottomButtons/Share", "wait 1", "focus off", "wait 1", "focus on", "wait 1");
            run.Do("tap " + Panel + "/Ok", "wait 5");
            Assert.Contains("ForwardBg/Label \"55%\"", run.Shown("UIRoot/Village/ScrollRoot/ScrollView/Grid/Age0/Village/Effect0"));
        });
    }

    [Fact]
    public void ShareRewardOnlyOnceADay()
    {
        GameRun run = GameRun.Lobby();
        run.Do("tap UIRoot/HUD/BottomButtons/Share", "wait 1", "focus off", "wait 1", "focus on", "wait 1", "tap " + Panel + "/Ok", "wait 5");
        // The share icon disappears once the day's reward is taken.
        Assert.DoesNotContain("Share/Icon", run.Shown("UIRoot/HUD/BottomButtons"));
        run.Do("tap UIRoot/HUD/BottomButtons/Share", "wait 1", "focus off", "wait 1", "focus on", "wait 1");
        Assert.True(run.Printed("[share] "));
        // A second share still prints its line but grants nothing.
        Assert.DoesNotContain("You got", run.Shown(Panel));

        // The day's lock is saved: after a restart the share still gives nothing.
        GameRun again = new GameRun(run.DataDir).ToLobby();
        Assert.DoesNotContain("Share/Icon", again.Shown("UIRoot/HUD/BottomButtons"));
    }

    [Fact]
    public void Job30_FacebookAtLaunchAndPageAndMarketButtons()
    {
        GameRun run = GameRun.Lobby();
        Assert.True(run.Printed("[facebook] activate app"));
        run.Do("tap UIRoot/HUD/BottomButtons/Facebook", "wait 1", "tap UIRoot/HUD/BottomButtons/Review", "wait 1");
        Assert.True(run.Printed("[url] https://www.facebook.com/example"));
        Assert.True(run.Printed("[url] market://details?id=com.example.solitaire"));
    }

    [Fact]
    public void Job31_LoginAtStartAndFreePointsEvent()
    {
        GameRun run = GameRun.Lobby();
        Assert.True(run.Printed("[analytics] login"));
        run.Do("tap UIRoot/HUD/Lobby/AdsPoint", "wait 1");
        // Taking free points prints this Adjust event token.
        Assert.True(run.Printed("[adjust] ADJUST_EVENT_TOKEN_3"));
    }

    [Fact]
    public void Job28_BestScoreReportedOnWin()
    {
        // Seed 7's first deal, won by the stored winning line, reports 5410 as the score.
        Assert.True(GameRun.Deal().Win(false).Printed("[social] score 5410 -> "));
    }

    [Fact]
    public void Job31_WonDealUploadedWhenSaveDeckSet()
    {
        // With CompleteThreeCard set to 1, the won deal is uploaded under CardDeck/ThreeCard/; the
        // next test shows that without it, or with SaveDeck at 0, nothing is uploaded.
        GameRun.WithDatabase(info => info["CompleteThreeCard"] = 1, () =>
        {
            Assert.True(GameRun.Deal().Win(false).Printed("[database] update CardDeck/ThreeCard/"));
        });
    }

    [Fact]
    public void NoUploadWithoutSaveDeckOrBeforeThePreSolvedDecksAreDone()
    {
        // With the stock database a win prints no [database] line at all.
        Assert.False(GameRun.Deal().Win(false).Printed("[database]"));
        GameRun.WithDatabase(info => { info["CompleteThreeCard"] = 1; info["SaveDeck"] = 0; }, () =>
        {
            Assert.False(GameRun.Deal().Win(false).Printed("[database]"));
        });
    }
}
