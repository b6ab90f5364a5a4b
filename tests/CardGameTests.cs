using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7–17: the card game, dealt from the lobby and played by taps and drags. Under GAME_SEED 7 the first deal is
/// the ThreeCardDeck.txt deck that starts "H:13,H:8,S:13": column tops H13 S11 H11 H1 D12 H3 D11, stock H12 last.
/// Moves are written "CARD>TARGET" by card name ("S11" the jack of spades): TARGET is a card, "F" the next empty
/// foundation or "E3" the empty column 3; "draw" and "recycle" tap the stock.
/// </summary>
public class CardGameTests
{
    private const string Table = "UIRoot/CardTable";
    private const string Buttons = "UIRoot/HUD/GameButtons/";
    private const string Message = "GameManager/SystemUIRoot/MessagePanel";

    /// <summary>A winning line of play for the seed-7 deal, found offline; the last cards are played by the auto-complete.</summary>
    private const string WinningMoves =
        "H1>F S11>D12 draw draw draw S12>H13 D11>S12 D12>C13 S7>H8 S6>H7 H5>S6 S10>D11 H6>S7 C5>H6 H8>C9 C13>E1 " +
        "H4>C5 C3>H4 draw S1>F D10>S11 S9>D10 C9>H10 draw draw draw draw C1>F C4>H5 H3>C4 C10>H11 recycle draw draw " +
        "D2>C3 draw D1>F D2>D1 H9>S10 draw C2>C1 S2>S1 D3>D2 C3>C2 S3>S2 draw recycle draw D4>D3 D5>D4 S4>S3 draw " +
        "S5>S4 recycle D9>C10 H2>H1 H3>H2 C4>C3 H4>H3 H5>H4 S6>S5 C5>C4 H6>H5 H7>H6 S7>S6 H8>H7 H9>H8 H10>C11 C6>C5 " +
        "C7>C6 C8>C7 C9>C8 H10>H9 D9>S10 C10>C9 H11>H10 D6>D5 C11>C10 draw D7>D6 S8>S7 D8>D7 D9>D8 S9>S8 S10>S9 " +
        "D10>D9 D11>D10 S11>S10 S12>S11 D12>D11 C12>C11";

    private int _foundations;

    private GameRun Deal(GameRun run = null)
    {
        run = (run ?? new GameRun()).ToLobby();
        run.Do("tap UIRoot/Popups/Notice/Popup/Close", "wait 1", "tap UIRoot/Popups/Daily/Popup/Ok", "wait 2", "tap", "wait 5");
        return run;
    }

    /// <summary>Card name ("S11") → its path, from what the host shows of the table.</summary>
    private static Dictionary<string, string> Cards(GameRun run)
    {
        Dictionary<string, string> suit = new Dictionary<string, string>();
        Dictionary<string, string> cards = new Dictionary<string, string>();
        foreach (string line in run.Shown(Table).Split('\n'))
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

    private void Move(GameRun run, string move)
    {
        if (move == "draw" || move == "recycle")
        {
            run.Do("tap " + Table + "/Stock", "wait 0.5");
            return;
        }
        string[] ends = move.Split('>');
        Dictionary<string, string> cards = Cards(run);
        string to = ends[1] == "F" ? Table + "/Foundation" + _foundations++ : ends[1][0] == 'E' ? Table + "/Column" + ends[1].Substring(1) : cards[ends[1]];
        run.Do("drag " + cards[ends[0]] + " " + to, "wait 0.3");
    }

    private void Play(GameRun run, string moves)
    {
        foreach (string move in moves.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            Move(run, move);
        }
    }

    private static string Label(GameRun run, string path)
    {
        return Regex.Match(run.Shown(path), "\"(.*)\"").Groups[1].Value;
    }

    private static string Score(GameRun run)
    {
        return Label(run, "UIRoot/TopInfo/Score/Label");
    }

    [Fact]
    public void Job07_TapOnLobbyDealsFromDeckFile()
    {
        GameRun run = Deal();
        Dictionary<string, string> cards = Cards(run);
        Assert.Equal(52, cards.Count);
        Assert.Equal(Table + "/CARD(Clone)#0", cards["H13"]);
        Assert.Equal(Table + "/CARD(Clone)#6/CARD(Clone)/CARD(Clone)/CARD(Clone)/CARD(Clone)/CARD(Clone)/CARD(Clone)", cards["D11"]);
        Assert.Equal(Table + "/CARD(Clone)#30", cards["H12"]);
        Assert.Equal("0", Score(run));
        Assert.Equal("3", Label(run, "UIRoot/TopInfo/Score/Mode"));
        Assert.Contains("\"00:0", run.Shown("UIRoot/TopInfo/Time"));
        run.Do("wait 2");
        Assert.DoesNotContain("\"00:00\"", run.Shown("UIRoot/TopInfo/Time"));
        Assert.False(run.Printed("Exception"));
    }
    [Fact]
    public void Job08_DrawThreeThenRecycleCostsForty()
    {
        GameRun run = Deal();
        string before = Cards(run)["D4"];
        Move(run, "draw");
        Assert.NotEqual(Engine.ScreenPointOf(Host.Find(before)), Engine.ScreenPointOf(Host.Find(Table + "/Stock")));
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Cards(run)["S4"])).y, Engine.ScreenPointOf(Host.Find(before)).y);
        Move(run, "H1>F");
        for (int i = 0; i < 7; i++)
        {
            Move(run, "draw");
        }
        Assert.Equal("110", Score(run));
        Move(run, "recycle");
        Assert.Equal("70", Score(run));
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Table + "/Stock")), Engine.ScreenPointOf(Host.Find(before)));
    }

    [Fact]
    public void Job09_DragMovesByTheRulesAndSpringsBack()
    {
        GameRun run = Deal();
        Move(run, "H1>F");
        Assert.Equal("110", Score(run));
        Move(run, "S11>D12");
        Assert.Equal("120", Score(run));
        Assert.StartsWith(Cards(run)["D12"] + "/", Cards(run)["S11"]);
        string king = Cards(run)["H13"];
        Move(run, "H13>H11");
        Assert.Equal(king, Cards(run)["H13"]);
        Assert.Equal("120", Score(run));
    }

    [Fact]
    public void Job10_TapMovesToFirstFitOrShakes()
    {
        GameRun run = Deal();
        run.Do("tap " + Cards(run)["H1"], "wait 1");
        Assert.Equal("110", Score(run));
        string king = Cards(run)["H13"];
        run.Do("tap " + king, "wait 1");
        Assert.Equal(king, Cards(run)["H13"]);
        Assert.Equal("110", Score(run));
    }

    [Fact]
    public void Job11_HintSpendsItemOrOffersShop()
    {
        GameRun run = Deal();
        run.Do("tap " + Buttons + "Hint", "wait 1");
        Assert.Equal("9", Label(run, Buttons + "Hint/Count"));
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(-9);
        run.Do("tap " + Cards(run)["H13"], "wait 1", "tap " + Buttons + "Hint", "wait 1");
        Assert.Contains(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(55), run.Shown(Message));
    }

    [Fact]
    public void Job12_UndoPutsMoveAndScoreBack()
    {
        GameRun run = Deal();
        Move(run, "H1>F");
        run.Do("tap " + Buttons + "Undo", "wait 1");
        Assert.Equal("0", Score(run));
        Assert.Equal("11", Label(run, Buttons + "Undo/Count"));
        Assert.Equal(Table + "/CARD(Clone)#3/CARD(Clone)/CARD(Clone)/CARD(Clone)", Cards(run)["H1"]);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(-11);
        Move(run, "H1>F");
        run.Do("tap " + Buttons + "Undo", "wait 1");
        Assert.Contains(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(56), run.Shown(Message));
        Assert.Equal("110", Score(run));
    }

    [Fact]
    public void Job13_ShuffleSpendsItem()
    {
        GameRun run = Deal();
        string stockTop = Cards(run)["H12"];
        run.Do("tap " + Buttons + "Shuffle", "wait 5");
        Assert.Equal("9", Label(run, Buttons + "Shuffle/Count"));
        Assert.NotEqual(stockTop, Cards(run)["H12"]);
        Assert.False(run.Printed("Exception"));
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetShuffleItem(-9);
        run.Do("tap " + Buttons + "Shuffle", "wait 1");
        Assert.Contains(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(66), run.Shown(Message));
    }

    [Fact]
    public void Job14_AutoCompleteWinsWithResult()
    {
        GameRun run = Deal();
        Play(run, WinningMoves);
        Assert.Contains("All cards are face up", run.Shown(Message));
        run.Do("tap " + Message + "/Ok", "wait 15");
        string result = run.Shown("UIRoot/Popups/Result");
        Assert.Contains("WinningStreak \"1\"", result);
        Assert.Contains("BestScore \"", result);
        Assert.False(run.Printed("Exception"));
    }

    [Fact]
    public void Job15_PauseResumeRetry()
    {
        GameRun run = Deal();
        Move(run, "H1>F");
        run.Do("tap " + Buttons + "Pause", "wait 1");
        Assert.Contains("Resume", run.Shown("UIRoot/Popups/Pause"));
        run.Do("tap UIRoot/Popups/Pause/Retry", "wait 6");
        Assert.Equal("0", Score(run));
        Assert.Equal(Table + "/CARD(Clone)#0", Cards(run)["H13"]);
    }

    [Fact]
    public void Job16_FocusLossSavesAndNextStartResumes()
    {
        GameRun run = Deal();
        Move(run, "H1>F");
        run.Do("focus off", "focus on");
        GameRun next = new GameRun(run.DataDir).ToLobby();
        next.Do("wait 5");
        Assert.Equal("110", Score(next));
    }

    [Fact]
    public void Job17_DirectionMovesStockAndFoundations()
    {
        GameRun run = Deal();
        Vector3 foundation = Engine.ScreenPointOf(Host.Find(Table + "/Foundation0"));
        run.Do("tap " + Buttons + "Pause", "wait 1", "tap UIRoot/Popups/Pause/Direction", "wait 2");
        Assert.NotEqual(foundation, Engine.ScreenPointOf(Host.Find(Table + "/Foundation0")));
    }
    [Fact]
    public void FoundationTakesSuitInOrderOneCardAtATime()
    {
        GameRun run = Deal();
        string h3 = Cards(run)["H3"];
        Move(run, "H3>F");
        Assert.Equal(h3, Cards(run)["H3"]);
        _foundations = 0;
        Move(run, "H1>F");
        Move(run, "H3>H1");
        Assert.Equal(h3, Cards(run)["H3"]);
        Assert.Equal("110", Score(run));
        Play(run, WinningMoves.Substring(5, WinningMoves.IndexOf("C3>C2")).Trim());
        string score = Score(run);
        string c4 = Cards(run)["C4"];
        Assert.StartsWith(c4 + "/", Cards(run)["H3"]);
        Move(run, "C4>C3");
        Assert.Equal(c4, Cards(run)["C4"]);
        Assert.Equal(score, Score(run));
    }

    [Fact]
    public void KingOnlyToEmptyColumnAndColourAlternates()
    {
        GameRun run = Deal();
        string king = Cards(run)["H13"];
        Move(run, "H13>E1");
        Assert.Equal(king, Cards(run)["H13"]);
        string d11 = Cards(run)["D11"];
        Move(run, "D11>D12");
        Assert.Equal(d11, Cards(run)["D11"]);
        Play(run, WinningMoves.Substring(0, WinningMoves.IndexOf("C13>E1")));
        king = Cards(run)["C13"];
        Move(run, "C13>E1");
        Assert.NotEqual(king, Cards(run)["C13"]);
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Table + "/Column1")), Engine.ScreenPointOf(Host.Find(Cards(run)["C13"])));
    }

    [Fact]
    public void UndoOfMoveOffFoundationRestoresScoreAndColumns()
    {
        GameRun run = Deal();
        Play(run, WinningMoves.Substring(0, WinningMoves.IndexOf("D1>F") + 4));
        Assert.Equal("500", Score(run));
        Move(run, "S1>D2");
        Assert.Equal("400", Score(run));
        run.Do("tap " + Buttons + "Undo", "wait 1");
        Assert.Equal("500", Score(run));
        Move(run, "C13>E4");
        Move(run, "C13>E1");
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Table + "/Column1")), Engine.ScreenPointOf(Host.Find(Cards(run)["C13"])));
    }
}
