/*
 * Drives a scripted game session from the lobby and checks how points fill the village's build
 * gauges, how a full gauge is tapped to build a structure, how leftover points carry over and
 * survive a restart, how the last level unlocks the next age, and when the balloon bonus appears.
 * Each test sends command strings through Do and reads the UI text dump that Shown returns for a
 * path. FreePoints and SharePoints grant points, Build taps a full gauge, and Gauge pulls out its
 * percentage label. Tests that alter game data run inside GameRun.WithDatabase, and restarts reuse
 * run.DataDir so saved progress is read back.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18–19: points build the village's structures and ages; the balloon bonus.</summary>
public class VillageTests
{
    private const string Panel = "GameManager/SystemUIRoot/MessagePanel";
    private const string Grid = "UIRoot/Village/ScrollRoot/ScrollView/Grid/";
    /// <summary>
    /// The Age0 village; the helpers append Effect or Level plus a level index to reach one level's
    /// gauge or structure.
    /// </summary>
    private const string Stone = Grid + "Age0/Village/";
    private const string Title = "UIRoot/Village/ScrollRoot/AgeTitle";

    /// <summary>The free points of a rewarded ad, cashed into the village.</summary>
    private static void FreePoints(GameRun run)
    {
        // The last wait lets the granted points fly into the gauge before the caller inspects it.
        run.Do("tap UIRoot/HUD/Lobby/AdsPoint", "wait 1", "tap " + Panel + "/Ok", "wait 3");
    }

    /// <summary>The share reward's 100 points, granted on the return from the share sheet.</summary>
    private static void SharePoints(GameRun run)
    {
        // Focus off and on stand in for leaving to the share sheet and coming back, which is when
        // the reward message appears.
        run.Do("tap UIRoot/HUD/BottomButtons/Share", "wait 1", "focus off", "wait 1", "focus on", "wait 1");
        Assert.Contains("You got 100 points!", run.Shown(Panel));
        run.Do("tap " + Panel + "/Ok", "wait 3");
    }

    /// <summary>Taps the full gauge of a level and waits out its build (5 s) and the next flight.</summary>
    private static void Build(GameRun run, string age, int level, string wait = "wait 8")
    {
        // Appending a newline to the dump makes the expected line match only if nothing follows
        // Check on it, so a hidden check mark fails the assert.
        Assert.Contains("BUILDING(Clone)/PercentBg/ForwardBg/Check [Check]\n", run.Shown(age + "Effect" + level) + "\n");
        run.Do("tap " + age + "Effect" + level + "/BUILDING(Clone)", wait);
    }

    private static string Gauge(GameRun run, string age, int level)
    {
        // Returns the whole matched text, for example ForwardBg/Label "100%" (hidden), so callers
        // can assert both the percent and whether the label is hidden.
        return Regex.Match(run.Shown(age + "Effect" + level), "ForwardBg/Label \"(\\d+%)\"( \\(hidden\\))?").Value;
    }

    [Fact]
    public void Job18_PointsFlyToGaugeAndTappedFullGaugeBuildsStructure()
    {
        GameRun run = GameRun.Lobby();
        Assert.Contains("\"Stone Age 0 / [CBCACA]9[-]\"", run.Shown(Title));
        FreePoints(run);
        // A full gauge hides its label, and the level's structure stays hidden until it is built.
        Assert.Contains("\"100%\" (hidden)", Gauge(run, Stone, 0));
        Assert.Contains(Stone + "Level0 [0] (hidden)", run.Shown(Stone + "Level0"));

        // Waiting 2.5 s lands inside the 5 s build, so the completion message is checked while it
        // is still shown.
        run.Do("tap " + Stone + "Effect0/BUILDING(Clone)", "wait 2.5");
        Assert.Contains("BuildComplete \"Hut is built!\"\n", run.Shown("UIRoot/HUD/VillageInfo") + "\n");
        run.Do("wait 4");
        Assert.Contains(Stone + "Level0 [0]\n", run.Shown(Stone + "Level0") + "\n");
        // The points left over from the ad already fill the next level's gauge.
        Assert.Contains("\"100%\" (hidden)", Gauge(run, Stone, 1));
    }

    [Fact]
    public void PointsKeptWhileFullGaugeWaitsFlyOnAtNextStart()
    {
        GameRun run = GameRun.Lobby();
        FreePoints(run);
        // Losing focus comes before a fresh GameRun opens the same data directory, which must show
        // the full gauge still waiting to be built.
        run.Do("focus off");
        GameRun next = new GameRun(run.DataDir).ToLobby();
        Assert.Contains("\"100%\" (hidden)", Gauge(next, Stone, 0));
        Build(next, Stone, 0);
        Assert.Contains(Stone + "Level0 [0]\n", next.Shown(Stone + "Level0") + "\n");
        Assert.Contains("\"100%\" (hidden)", Gauge(next, Stone, 1));
    }

    [Fact]
    public void Job19_BalloonComesAfterDelayInPlayAndGivesRandomItem()
    {
        GameRun.WithDatabase(info => info["BalloonDelay"] = 5, () =>
        {
            // Ten idle seconds in the lobby are longer than the 5 s delay, yet no balloon shows,
            // so the delay runs only in play. The bare tap starts play, 3 s is still too short,
            // and 6 s more brings the balloon.
            GameRun run = GameRun.Lobby().Do("wait 10");
            Assert.DoesNotContain("UIRoot/HUD/Balloon", run.Shown("UIRoot/HUD"));
            run.Do("tap", "wait 3");
            Assert.DoesNotContain("UIRoot/HUD/Balloon", run.Shown("UIRoot/HUD"));
            run.Do("wait 6");
            // Snapshot of the item counts, compared at the end to show the bonus item was added.
            string counts = run.Shown("UIRoot/HUD/GameButtons");
            run.Do("tap UIRoot/HUD/Balloon", "wait 1");
            Assert.Matches(new Regex("Popup/Label \"[12] (Hints|Undos|Shuffles)\""), run.Shown("UIRoot/Popups/BalloonBonus"));
            run.Do("tap UIRoot/Popups/BalloonBonus/Popup/Ok", "wait 1");
            Assert.DoesNotContain("BalloonBonus/Popup", run.Shown("UIRoot/Popups/BalloonBonus"));
            Assert.DoesNotContain("UIRoot/HUD/Balloon", run.Shown("UIRoot/HUD"));
            Assert.NotEqual(counts, run.Shown("UIRoot/HUD/GameButtons"));
        });
    }

    [Fact]
    public void LevelRequirementMetExactlyThenLeftoverPointsGoToNextLevelAndAreSaved()
    {
        // Requirements for the nine Stone Age levels: the hut costs 100, level 1 costs 1500, and
        // level 2 costs 1000.
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = "100,1500,1000,400,500,600,700,800,1000", () =>
        {
            // 100 share points meet the hut's 100 exactly: nothing is left for the next level.
            GameRun run = GameRun.Lobby();
            SharePoints(run);
            Assert.Contains("\"100%\" (hidden)", Gauge(run, Stone, 0));
            Build(run, Stone, 0);
            Assert.Contains("\"0%\"", Gauge(run, Stone, 1));
            Assert.Contains("\"Stone Age 2 / [CBCACA]9[-]\"", run.Shown(Title));

            // 2000 free points: 1500 fill level 1, the 500 left go to level 2 (half of 1000).
            FreePoints(run);
            Build(run, Stone, 1);
            Assert.Contains("\"50%\"", Gauge(run, Stone, 2));

            // The game saved the progress: a new start shows it again.
            run = GameRun.Lobby(run.DataDir);
            Assert.Contains("\"50%\"", Gauge(run, Stone, 2));
            Assert.Contains(Stone + "Level1 [1]\n", run.Shown(Stone + "Level1") + "\n");
        });
    }

    [Fact]
    public void LastLevelCompletesAgeWithFireworksAndUnlocksNextAge()
    {
        // Nine levels at 10 each cost 90, so the 100 share points fill every gauge at once.
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = "10,10,10,10,10,10,10,10,10", () =>
        {
            GameRun run = GameRun.Lobby();
            Assert.Contains("Age1/Lock \"Middle Ages\"", run.Shown(Grid + "Age1"));
            SharePoints(run);
            // Levels 0 to 7 are built in turn; level 8 is tapped separately because finishing it
            // completes the age.
            for (int i = 0; i < 8; i++)
            {
                Build(run, Stone, i, "wait 6");
            }
            Assert.Contains("\"Stone Age 9 / [CBCACA]9[-]\"", run.Shown(Title));
            run.Do("tap " + Stone + "Effect8/BUILDING(Clone)", "wait 2.5");
            Assert.Contains("\"Megalith is built!\"", run.Shown("UIRoot/HUD/VillageInfo"));
            run.Do("wait 3");
            // Queries the Unity scene directly, since the particle state does not appear in the
            // text dump.
            Assert.True(GameObject.Find("Effects/FireWorks").GetComponent<ParticleSystem>().isPlaying);
            run.Do("wait 5");
            // run.Printed checks the log for the event sent on finishing the age.
            Assert.True(run.Printed("[adjust] ADJUST_EVENT_TOKEN_0"));

            // The next age is current: its title, music's card skin and an empty village.
            Assert.Contains("\"Middle Ages 0 / [CBCACA]9[-]\"", run.Shown(Title));
            Assert.Contains("Age1/Lock \"Middle Ages\" (hidden)", run.Shown(Grid + "Age1"));
            Assert.Contains("Stock [1_Refresh]", run.Shown("UIRoot/CardTable/Stock"));

            // The cleared age, browsed back to, shows its best score in place of the free points.
            run.Do("tap UIRoot/HUD/LeftArrow", "wait 2");
            Assert.Contains("\"Stone Age 9 / [CBCACA]9[-]\"", run.Shown(Title));
            Assert.Contains("UIRoot/HUD/Lobby/BestScore", run.Shown("UIRoot/HUD/Lobby"));
            // The card stock's skin follows the age being shown, 0 for Stone Age and 1 for Middle
            // Ages.
            Assert.Contains("Stock [0_Refresh]", run.Shown("UIRoot/CardTable/Stock"));

            // The game saved it all: a new start opens on the age last browsed, the next one unlocked.
            run = GameRun.Lobby(run.DataDir);
            Assert.Contains(Stone + "Level8 [8]\n", run.Shown(Stone + "Level8") + "\n");
            // Only the hidden lock is required here, whatever its label text.
            Assert.Matches(new Regex("Age1/Lock \"[^\"]*\" \\(hidden\\)"), run.Shown(Grid + "Age1"));
            run.Do("tap UIRoot/HUD/RightArrow", "wait 2");
            Assert.Contains("\"Middle Ages 0 / [CBCACA]9[-]\"", run.Shown(Title));
        });
    }

    [Fact]
    public void ArrowsBrowseToLockedAndComingSoonAges()
    {
        GameRun run = GameRun.Lobby();
        // The first age has no left arrow.
        Assert.DoesNotContain("LeftArrow", run.Shown("UIRoot/HUD"));
        run.Do("tap UIRoot/HUD/RightArrow", "wait 2");
        // Browsing past the reached age hides the title and the free-points button.
        Assert.Contains("AgeTitle \"Stone Age 0 / [CBCACA]9[-]\" (hidden)", run.Shown(Title));
        Assert.Contains("Age1/Lock \"Middle Ages\"\n", run.Shown(Grid + "Age1") + "\n");
        Assert.DoesNotContain("AdsPoint", run.Shown("UIRoot/HUD/Lobby"));

        run.Do("tap UIRoot/HUD/RightArrow", "wait 2", "tap UIRoot/HUD/RightArrow", "wait 2");
        Assert.Contains("Age3/ComingSoon/Title \"China\n─────\"", run.Shown(Grid + "Age3"));
        Assert.Contains("Age3/ComingSoon/Message \"Coming Soon\"", run.Shown(Grid + "Age3"));
        // Two more taps reach the last age, where the right arrow is gone.
        run.Do("tap UIRoot/HUD/RightArrow", "wait 2", "tap UIRoot/HUD/RightArrow", "wait 2");
        Assert.DoesNotContain("RightArrow", run.Shown("UIRoot/HUD"));

        // Back at the reached age the title and the free points return.
        for (int i = 0; i < 5; i++)
        {
            // Five right taps were made in all (1 + 2 + 2), so five left taps lead back to Age0.
            run.Do("tap UIRoot/HUD/LeftArrow", "wait 2");
        }
        Assert.Contains("AgeTitle \"Stone Age 0 / [CBCACA]9[-]\"\n", run.Shown(Title) + "\n");
        Assert.Contains("AdsPoint", run.Shown("UIRoot/HUD/Lobby"));
    }
}
