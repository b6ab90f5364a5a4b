using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a fresh data folder, and keeps what it prints.</summary>
public class GameRun
{
    public readonly List<string> Lines = new List<string>();
    public readonly Host Host = new Host();
    public readonly string DataDir;

    public GameRun(string dataDir = null, bool network = true)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("GAME_SEED", "7");
        Engine.Output = Lines.Add;
        Host.Start();
        Engine.Network(network);
    }

    /// <summary>Runs the host's commands, one a line.</summary>
    public GameRun Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Host.Run(command), command);
        }
        return this;
    }

    /// <summary>Starts the game and waits until the Stage lobby has come up.</summary>
    public GameRun ToLobby()
    {
        for (int i = 0; i < 40 && !Lines.Contains("[scene] Stage"); i++)
        {
            Engine.Seconds(0.5f);
        }
        Assert.Contains("[scene] Stage", Lines);
        Engine.Seconds(3.0f);
        return this;
    }

    public bool Printed(string part)
    {
        return Lines.Exists(line => line.Contains(part));
    }

    public string Shown(string path)
    {
        Lines.Clear();
        Host.Show(path);
        return string.Join("\n", Lines);
    }

    /// <summary>A started game in the lobby with the start's notice and (unless daily is false) daily reward closed.</summary>
    public static GameRun Lobby(string dataDir = null, bool daily = true)
    {
        GameRun run = new GameRun(dataDir).ToLobby();
        if (Host.Find("UIRoot/Popups/Notice/Popup") != null)
        {
            run.Do("tap UIRoot/Popups/Notice/Popup/Close", "wait 2");
        }
        if (daily && Host.Find("UIRoot/Popups/Daily/Popup") != null)
        {
            run.Do("tap UIRoot/Popups/Daily/Popup/Ok", "wait 1");
        }
        return run;
    }

    /// <summary>The lobby, then a tap on it deals a game.</summary>
    public static GameRun Deal(string dataDir = null)
    {
        return Lobby(dataDir).Do("tap", "wait 5");
    }

    /// <summary>Stone-age build costs (GameInfo BuildLevel 0) that no won game fills.</summary>
    public const string DearLevels = "90000,90000,90000,90000,90000,90000,90000,90000,90000";

    /// <summary>Runs body with the online database's GameInfo values changed (GAME_DATABASE).</summary>
    public static void WithDatabase(Action<JObject> change, Action body)
    {
        JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Engine.RootDir, "stubs", "database.json")));
        change((JObject)data["GameInfo"]);
        string file = Path.Combine(Path.GetTempPath(), "game-db-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, data.ToString());
        Environment.SetEnvironmentVariable("GAME_DATABASE", file);
        try
        {
            body();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_DATABASE", null);
            File.Delete(file);
        }
    }

    private const string Table = "UIRoot/CardTable";

    /// <summary>
    /// A winning line of play for the seed-7 first deal (ThreeCardDeck.txt, "H:13,H:8,S:13"), found offline; the last
    /// cards are played by the auto-complete. Moves are "CARD>TARGET" by card name ("S11" the jack of spades): TARGET is
    /// a card, "F" the next empty foundation or "E3" the empty column 3; "draw" and "recycle" tap the stock.
    /// </summary>
    public const string WinningMoves =
        "H1>F S11>D12 draw draw draw S12>H13 D11>S12 D12>C13 S7>H8 S6>H7 H5>S6 S10>D11 H6>S7 C5>H6 H8>C9 C13>E1 " +
        "H4>C5 C3>H4 draw S1>F D10>S11 S9>D10 C9>H10 draw draw draw draw C1>F C4>H5 H3>C4 C10>H11 recycle draw draw " +
        "D2>C3 draw D1>F D2>D1 H9>S10 draw C2>C1 S2>S1 D3>D2 C3>C2 S3>S2 draw recycle draw D4>D3 D5>D4 S4>S3 draw " +
        "S5>S4 recycle D9>C10 H2>H1 H3>H2 C4>C3 H4>H3 H5>H4 S6>S5 C5>C4 H6>H5 H7>H6 S7>S6 H8>H7 H9>H8 H10>C11 C6>C5 " +
        "C7>C6 C8>C7 C9>C8 H10>H9 D9>S10 C10>C9 H11>H10 D6>D5 C11>C10 draw D7>D6 S8>S7 D8>D7 D9>D8 S9>S8 S10>S9 " +
        "D10>D9 D11>D10 S11>S10 S12>S11 D12>D11 C12>C11";

    /// <summary>The foundation the next "F" move goes to.</summary>
    public int Foundations;

    /// <summary>Card name ("S11") → its path, from what the host shows of the table.</summary>
    public Dictionary<string, string> Cards()
    {
        Dictionary<string, string> suit = new Dictionary<string, string>();
        Dictionary<string, string> cards = new Dictionary<string, string>();
        foreach (string line in Shown(Table).Split('\n'))
        {
            Match m = Regex.Match(line, @"^(.*CARD\(Clone\)(?:#\d+)?)/Card/(Sprite|Number) \[(\w+)\]");
            if (!m.Success)
            {
                continue;
            }
            if (m.Groups[2].Value == "Sprite")
            {
                suit[m.Groups[1].Value] = m.Groups[3].Value.Substring(0, 1);
            }
            else
            {
                cards[suit[m.Groups[1].Value] + m.Groups[3].Value] = m.Groups[1].Value;
            }
        }
        return cards;
    }

    public void Move(string move)
    {
        if (move == "draw" || move == "recycle")
        {
            Do("tap " + Table + "/Stock", "wait 0.5");
            return;
        }
        string[] ends = move.Split('>');
        Dictionary<string, string> cards = Cards();
        string to = ends[1] == "F" ? Table + "/Foundation" + Foundations++ : ends[1][0] == 'E' ? Table + "/Column" + ends[1].Substring(1) : cards[ends[1]];
        Do("drag " + cards[ends[0]] + " " + to, "wait 0.3");
    }

    public GameRun Play(string moves)
    {
        foreach (string move in moves.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            Move(move);
        }
        return this;
    }

    /// <summary>The text of the label at path.</summary>
    public string Label(string path)
    {
        return Regex.Match(Shown(path), "\"(.*)\"").Groups[1].Value;
    }

    public string Score()
    {
        return Label("UIRoot/TopInfo/Score/Label");
    }

    /// <summary>Winning lines (found offline, as WinningMoves) of the next decks, by the dealt deck's first card (column 0's bottom).</summary>
    public static readonly Dictionary<string, string> WinningLines = new Dictionary<string, string>
    {
        { "H13", WinningMoves },
        {
            "H8",
            "S1>F H8>S9 H6>C7 C7>H8 draw draw draw C8>H9 H7>C8 H1>F H2>H1 draw draw draw C4>H5 C6>D7 H5>C6 draw draw " +
            "S10>H11 H9>S10 S2>S1 D13>E0 C12>D13 H11>C12 recycle draw draw D11>S12 C10>D11 draw draw D1>F draw draw C3>D4 " +
            "draw recycle draw draw C1>F C2>C1 C3>C2 D3>C4 S9>H10 S6>H7 S13>E1 draw draw D12>S13 D5>S6 S11>D12 H10>S11 " +
            "D9>C10 H13>E3 S12>H13 draw S8>D9 D7>S8 C5>H6 D4>C5 C13>E2 H12>C13 C11>H12 D10>C11 draw recycle draw C9>D10 " +
            "H3>H2 draw recycle draw D8>C9 H4>H3 S3>S2 C4>D5 H5>H4 S7>D8 C5>D6 H6>H5 D6>C7 S4>S3"
        },
        {
            "C9",
            "C10>H11 draw draw S12>H13 H11>S12 draw D4>C5 draw draw D8>C9 S7>D8 H9>C10 S8>H9 S1>F H13>E2 H4>S5 draw draw " +
            "C3>D4 draw recycle draw H7>S8 S6>H7 draw C1>F D11>C12 S3>H4 draw H2>C3 draw draw draw draw recycle draw draw " +
            "draw draw D6>S7 S5>D6 D2>S3 C5>H6 H6>C7 D1>F D2>D1 D3>D2 H5>S6 C2>C1 C4>H5 H2>S3 C3>C2 C4>C3 D4>D3 C5>C4 " +
            "C13>E1 H8>S9 C7>H8 draw recycle draw draw C6>C5 S10>D11 draw draw recycle draw draw D5>D4 S5>H6 D6>D5 D7>D6 " +
            "H6>S7 C7>C6 S7>H8 D8>D7 S13>E3 draw S4>H5 D9>D8 D10>D9 D12>C13 C12>D13 C8>C7 H1>F H2>H1 C9>C8 H9>S10 C10>C9 " +
            "D13>E0 S2>S1 S3>S2 S4>S3 S10>H11 D11>D10 D12>D11 draw C11>C10 C12>C11 D13>D12 C13>C12 recycle draw H3>H2 " +
            "H4>H3 H5>H4 S5>S4 S6>S5 H6>H5 H7>H6 S7>S6 S8>S7 H8>H7 H9>H8 S9>S8 S10>S9 H10>H9 H11>H10 draw S11>S10"
        },
    };

    /// <summary>Wins the dealt deck: its line, the auto-complete's OK, the result; ok taps the result's OK.</summary>
    public GameRun Win(bool ok = true)
    {
        Foundations = 0;
        Dictionary<string, string> cards = Cards();
        Play(WinningLines[new List<string>(cards.Keys).Find(card => cards[card] == Table + "/CARD(Clone)#0")]);
        Do("tap GameManager/SystemUIRoot/MessagePanel/Ok", "wait 15");
        return ok ? Do("tap UIRoot/Popups/Result/Ok", "wait 10") : this;
    }

    /// <summary>Deals the next game from the lobby and closes the winning-streak notice a won game leaves.</summary>
    public GameRun Next()
    {
        return Do("tap", "wait 5", "tap GameManager/SystemUIRoot/MessagePanel/Ok", "wait 1");
    }
}
