/*
 * Checks the start of the game and the shell around play, from the title and the start's network
 * and database checks to the settings popup, the back key, data kept across restarts, and the
 * query rules of GameData. State is read both from the text the host prints and directly from live
 * objects such as GameManager.Instance, StageManager.Instance, the audio mixers and UILabel
 * components. A restart is a new GameRun on the previous run's DataDir. Tests that swap the
 * database file or Engine.RootDir put the old value back in finally so that later tests start
 * normally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>Jobs 1–6: the start and the shell around the game; the GameData query rules the game's queries use.</summary>
public class StartTests
{
    /// <summary>
    /// Unlike the other files, this path has no GameManager prefix, and Host.Find and Shown take it
    /// as written.
    /// </summary>
    private const string Panel = "SystemUIRoot/MessagePanel";
    private const string Config = "UIRoot/Popups/Config/Popup/";

    /// <summary>Runs frames until the message panel shows, at most 20 s.</summary>
    private static GameRun WaitPopup(GameRun run)
    {
        // Forty rounds of 0.5 s make the 20 s limit; Assert.NotNull then fails the test if the
        // panel never appeared.
        for (int i = 0; i < 40 && Host.Find(Panel) == null; i++)
        {
            run.Do("wait 0.5");
        }
        Assert.NotNull(Host.Find(Panel));
        return run;
    }

    private static float Mixer(string name)
    {
        float value;
        // Each mixer asset exposes a parameter with its own name, read in decibels; the tests
        // expect -80 when muted and 0 when on.
        Resources.Load<AudioMixer>("AudioMixer/" + name).GetFloat(name, out value);
        return value;
    }

    [Fact]
    public void StartShowsTitleWithVersionThenLobbyVillage()
    {
        GameRun run = new GameRun();
        // Waits for the title scene, then for the version label, each for at most 20 s.
        for (int i = 0; i < 40 && !run.Printed("[scene] Title"); i++)
        {
            run.Do("wait 0.5");
        }
        for (int i = 0; i < 40 && !run.Shown(null).Contains("\"V1.0.0\""); i++)
        {
            run.Do("wait 0.5");
        }
        Assert.Contains("\"V1.0.0\"", run.Shown(null));
        run.ToLobby();
        Assert.Contains("UIRoot/Village", run.Shown("UIRoot"));
    }

    [Fact]
    public void OfflineStartAsksToRetryAndQuitsOnNoOrFifthFailure()
    {
        // With network off the start fails and the retry panel comes up.
        GameRun run = WaitPopup(new GameRun(null, false));
        Assert.Contains("\"No network connection. Try again?\"", run.Shown(Panel));
        // Three retries keep the panel; the fourth Yes is the fifth failure (the start's own plus
        // four retries) and quits.
        for (int i = 0; i < 3; i++)
        {
            run.Do("tap " + Panel + "/Yes", "wait 1");
            Assert.NotNull(Host.Find(Panel));
        }
        Assert.False(run.Printed("[quit]"));
        run.Do("tap " + Panel + "/Yes", "wait 1");
        Assert.True(run.Printed("[quit]"));

        run = WaitPopup(new GameRun(null, false));
        // No quits straight away.
        run.Do("tap " + Panel + "/No");
        Assert.True(run.Printed("[quit]"));

        run = WaitPopup(new GameRun(null, false));
        // Turning the network on before Yes lets the retry succeed and reach the lobby.
        run.Do("network on", "tap " + Panel + "/Yes").ToLobby();
        Assert.False(run.Printed("[quit]"));
    }

    [Fact]
    public void MalformedDatabaseValueStillReachesLobby()
    {
        // ShareCoin gets a value that is not a number; the start prints a FormatException yet
        // ToLobby still finds the Stage scene.
        GameRun.WithDatabase(info => info["ShareCoin"] = "lots", () => Assert.True(new GameRun().ToLobby().Printed("FormatException")));
    }

    [Fact]
    public void NewerDatabaseVersionForcesUpdateAndNeverLoadsLobby()
    {
        string file = Path.Combine(Path.GetTempPath(), "game-db-" + Guid.NewGuid().ToString("N") + ".json");
        // A text replace raises Version from 1.0.0 to 1.0.1, because WithDatabase hands only
        // GameInfo to its change.
        File.WriteAllText(file, File.ReadAllText(Path.Combine(Engine.RootDir, "stubs", "database.json")).Replace("\"Version\": \"1.0.0\"", "\"Version\": \"1.0.1\""));
        Environment.SetEnvironmentVariable("GAME_DATABASE", file);
        try
        {
            GameRun run = WaitPopup(new GameRun());
            Assert.Contains("\"A new version is out. Please update the game to play.\"", run.Shown(Panel));
            // After OK and 10 s the market link has opened and the Stage scene has never loaded.
            run.Do("tap " + Panel + "/Ok", "wait 10");
            Assert.True(run.Printed("[url] market://details?id=com.example.solitaire"));
            Assert.False(run.Printed("[scene] Stage"));
        }
        finally
        {
            // Clears the override so later runs read the stock database.
            Environment.SetEnvironmentVariable("GAME_DATABASE", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void SettingsPopupSwitchesSoundLanguageAndCardSide()
    {
        GameRun run = GameRun.Lobby().Do("tap UIRoot/HUD/Lobby/Config", "wait 1");
        Assert.Contains("\"ENGLISH\"", run.Shown(Config + "Language"));
        // Tapping both mutes both to -80; tapping Bgm again brings only BGM back to 0.
        run.Do("tap " + Config + "Bgm", "tap " + Config + "Effect");
        Assert.Equal(-80.0f, Mixer("BGM"));
        Assert.Equal(-80.0f, Mixer("Effect"));
        run.Do("tap " + Config + "Bgm");
        Assert.Equal(0.0f, Mixer("BGM"));

        // The label is kept so its bitmap font can be compared after the language switch; the font
        // name must change.
        UILabel language = Host.Find(Config + "Language").GetComponent<UILabel>();
        string englishFont = language.bitmapFont.name;
        // LanguageRight steps from English to Japanese to Korean and LanguageLeft steps back, and
        // the title, direction and village labels follow.
        run.Do("tap " + Config + "LanguageRight");
        Assert.Contains("\"日本語\"", run.Shown(Config + "Language"));
        Assert.Contains("\"設定\"", run.Shown(Config + "Title"));
        Assert.Contains("\"中世\"", run.Shown("UIRoot/Village"));
        Assert.NotEqual(englishFont, language.bitmapFont.name);
        run.Do("tap " + Config + "LanguageRight");
        Assert.Contains("\"한국어\"", run.Shown(Config + "Language"));
        Assert.Contains("\"오른쪽\"", run.Shown(Config + "Direction"));
        run.Do("tap " + Config + "LanguageLeft");
        Assert.Contains("\"日本語\"", run.Shown(Config + "Language"));

        // Switching the card side mirrors the stock, so its x becomes -x, compared to one decimal
        // place.
        float stockX = Host.Find("UIRoot/CardTable/Stock").transform.localPosition.x;
        run.Do("tap " + Config + "DirectionLeft");
        Assert.Contains("\"左\"", run.Shown(Config + "Direction"));
        Assert.Equal(-stockX, Host.Find("UIRoot/CardTable/Stock").transform.localPosition.x, 1);
        run.Do("tap " + Config + "Close", "wait 1");
        Assert.Null(Host.Find(Config + "Close"));
    }

    [Fact]
    public void BackKeyClosesNewestPopupAsksToQuitAndPausesPlay()
    {
        // The first escape closes the config popup; the second, below, asks to quit.
        GameRun run = GameRun.Lobby().Do("tap UIRoot/HUD/Lobby/Config", "wait 1", "key escape", "wait 1");
        Assert.Null(Host.Find(Config + "Close"));
        run.Do("key escape", "wait 1");
        Assert.Contains("\"Quit the game?\"", run.Shown(Panel));

        // A second popup while one is shown waits for the first to close.
        run.Do("tap UIRoot/HUD/Lobby/AdsPoint", "wait 1");
        Assert.Contains("\"Quit the game?\"", run.Shown(Panel));
        run.Do("tap " + Panel + "/No", "wait 1");
        // The points message that came while the quit question was up shows only after No.
        Assert.Contains("\"You got 2000 points!\"", run.Shown(Panel));
        // Escape closes the points message, a second escape asks to quit again, and Yes quits.
        run.Do("key escape", "wait 3", "key escape", "wait 1", "tap " + Panel + "/Yes");
        Assert.True(run.Printed("[quit]"));

        // In play, escape opens Pause; after Resume, two more escapes open and close it, and the
        // game is back in PLAY.
        run = GameRun.Lobby().Do("tap", "wait 4", "key escape", "wait 1");
        Assert.Contains("\"Resume\"", run.Shown("UIRoot/Popups/Pause"));
        run.Do("tap UIRoot/Popups/Pause/Resume", "wait 1");
        Assert.Null(Host.Find("UIRoot/Popups/Pause"));
        run.Do("key escape", "wait 1", "key escape", "wait 1");
        Assert.Null(Host.Find("UIRoot/Popups/Pause"));
        Assert.Equal(GAME_STATUS.PLAY, StageManager.Instance._gameStatus);
    }

    [Fact]
    public void PlayerDataSurvivesRestart()
    {
        GameRun run = GameRun.Lobby();
        // Turns BGM off, steps the language left from English, which wraps to Korean, and puts the
        // cards on the left.
        run.Do("tap UIRoot/HUD/Lobby/Config", "tap " + Config + "Bgm", "tap " + Config + "LanguageLeft",
            "tap " + Config + "DirectionLeft", "tap " + Config + "Close", "wait 1");
        PlayData data = GameManager.Instance._playData;
        // Item counts are read from the live data so the counts after the restart can be compared
        // exactly.
        int undo = data._undoItemCount;
        int hint = data._hintItemCount;
        // Age progress, best score and streak as a won deal and a built structure leave them (jobs 14, 18),
        // saved through the game's own save.
        data.SetAgeLevel(2);
        data.SetAgeLevelAddedPoint(150);
        data.SetBestScore(4321);
        data.SetWinningStreak(3);
        GameManager.Instance.SavePlayInfo();

        run = new GameRun(run.DataDir).ToLobby();
        data = GameManager.Instance._playData;
        // Compared as one array so that a mismatch shows all four values at once.
        Assert.Equal(new[] { 2, 150, 4321, 3 }, new[] { data._ageLevel, data._ageLevelAddedPoint, data._bestScore, data._winningStreakPoint });
        Assert.Equal(CARD_POS.LEFT, data._cardPos);
        Assert.Equal(-80.0f, Mixer("BGM"));
        Assert.Contains("\"3\"", run.Shown("UIRoot/HUD/WinningStreak"));
        run.Do("tap UIRoot/HUD/Lobby/Config", "wait 1");
        Assert.Contains("\"한국어\"", run.Shown(Config + "Language"));
        Assert.Contains("\"왼쪽\"", run.Shown(Config + "Direction"));
        run.Do("tap " + Config + "Close", "wait 1", "tap", "wait 4");
        Assert.Contains("Undo/Count \"" + undo + "\"", run.Shown("UIRoot/HUD/GameButtons"));
        Assert.Contains("Hint/Count \"" + hint + "\"", run.Shown("UIRoot/HUD/GameButtons"));
    }

    [Fact]
    public void GameDataQueriesFilterByWhereAndLimit()
    {
        // Runs two frames so that GameData.Instance exists before the queries.
        new GameRun().Do("frames 2");
        GameData data = GameData.Instance;
        // Quoted and unquoted values compare alike, so level = '3' and name = agecount both match;
        // age id 1 has nine rows, and an id with no rows gives an empty list.
        List<Hashtable> rows = data.GetGameData("select * from level where level = '3'");
        Assert.Single(rows);
        Assert.Equal("3", rows[0]["level"]);
        Assert.Equal("6", data.GetGameData("select * from system where name = agecount")[0]["value"]);
        Assert.Equal(9, data.GetGameData("select * from age where id = '1'").Count);
        Assert.Empty(data.GetGameData("select * from age where id = '99'"));

        // AND joins both bounds; limit 1,10 then skips one row and takes up to ten, so 2, 3, 4
        // becomes 3, 4.
        rows = data.GetGameData("select * from level where level >= 2 AND level < 5");
        Assert.Equal(new[] { "2", "3", "4" }, rows.ConvertAll(row => (string)row["level"]));
        rows = data.GetGameData("select * from level where level >= 2 AND level < 5 limit 1,10");
        Assert.Equal(new[] { "3", "4" }, rows.ConvertAll(row => (string)row["level"]));
        // The column list keeps only level and A, so each row has two entries, and limit 0, 2
        // keeps two rows, the second being level 1.
        rows = data.GetGameData("select level,A from level limit 0, 2");
        Assert.Equal(2, rows.Count);
        Assert.Equal(2, rows[1].Count);
        Assert.Equal("1", rows[1]["level"]);
    }

    [Fact]
    public void GameDataLoadsTablesWithNewlineEndingsAndShortRows()
    {
        // A root whose tables are saved with plain newline endings, level 3's row short of its last two cells.
        string original = Engine.RootDir;
        // The temp root links stubs and every Resources folder except GameDataText, and gets its
        // own copy of GameDataText with CRLF turned to LF and level 3's row cut to 3,55.
        string root = Path.Combine(Path.GetTempPath(), "game-root-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "Resources", "GameDataText"));
        Directory.CreateSymbolicLink(Path.Combine(root, "stubs"), Path.Combine(original, "stubs"));
        foreach (string dir in Directory.GetDirectories(Path.Combine(original, "Resources")))
        {
            if (Path.GetFileName(dir) != "GameDataText")
            {
                Directory.CreateSymbolicLink(Path.Combine(root, "Resources", Path.GetFileName(dir)), dir);
            }
        }
        foreach (string file in Directory.GetFiles(Path.Combine(original, "Resources", "GameDataText")))
        {
            string text = File.ReadAllText(file).Replace("\r\n", "\n").Replace("\n3,55,45,35\n", "\n3,55\n");
            File.WriteAllText(Path.Combine(root, "Resources", "GameDataText", Path.GetFileName(file)), text);
        }
        // Engine.RootDir is global; the finally restores it and deletes the temp root.
        Engine.RootDir = root;
        try
        {
            new GameRun().Do("frames 2");
            GameData data = GameData.Instance;
            Assert.Equal("6", data.GetGameData("select * from system where name = agecount")[0]["value"]);
            // All ten level rows load with LF endings, and the short row's missing B and C read as
            // empty strings.
            Assert.Equal(10, data.GetGameData("select * from level").Count);
            Hashtable row = data.GetGameData("select * from level where level = '3'")[0];
            Assert.Equal(new[] { "55", "", "" }, new[] { row["A"], row["B"], row["C"] });
            // Level 9 shows that the rows after the short one still line up with their columns.
            Assert.Equal("10", data.GetGameData("select * from level where level = '9'")[0]["A"]);
        }
        finally
        {
            Engine.RootDir = original;
            Directory.Delete(root, true);
        }
    }
}
