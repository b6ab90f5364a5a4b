/*
 * Drives the card game end to end through the GameRun harness: every test deals a game, feeds it
 * moves, taps, waits and focus changes, and checks scores, labels, on-screen text and screen
 * points. Cards() maps each card name to the object path where it lies. A card stacked on another
 * has a path that extends the other's, and an unchanged path after a refused move proves the card
 * stayed. Item counts and the winning streak are changed through the game manager's play data to
 * reach the out-of-items and streak messages, and WithDatabase runs a body with changed level
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7–17: the card game, dealt from the lobby and played by taps and drags. Under GAME_SEED 7 the first deal is
/// the ThreeCardDeck.txt deck that starts "H:13,H:8,S:13": column tops H13 S11 H11 H1 D12 H3 D11, stock H12 last.
/// Moves as GameRun.Move takes them.
/// </summary>
public class CardGameTests
{
    private const string Table = "UIRoot/CardTable";
    private const string Buttons = "UIRoot/HUD/GameButtons/";
    private const string Message = "GameManager/SystemUIRoot/MessagePanel";
    private const string NewGame = "UIRoot/Popups/NewGame/Popup/Start";
    private const string Gauge = "UIRoot/Village/ScrollRoot/ScrollView/Grid/Age0/Village/Effect0";

    [Fact]
    public void Job07_TapOnLobbyDealsFromDeckFile()
    {
        GameRun run = GameRun.Deal();
        Dictionary<string, string> cards = run.Cards();
        // All 52 cards must be on the table under their own paths; keys are a suit letter and a
        // rank, so H13 is the heart king.
        Assert.Equal(52, cards.Count);
        Assert.Equal(Table + "/CARD(Clone)#0", cards["H13"]);
        // Column #6 holds seven cards, each the child of the one beneath it, so its top card D11
        // lies six CARD(Clone) levels below the column's first card.
        Assert.Equal(Table + "/CARD(Clone)#6/CARD(Clone)/CARD(Clone)/CARD(Clone)/CARD(Clone)/CARD(Clone)/CARD(Clone)", cards["D11"]);
        Assert.Equal(Table + "/CARD(Clone)#30", cards["H12"]);
        Assert.Equal("0", run.Score());
        Assert.Equal("3", run.Label("UIRoot/TopInfo/Score/Mode"));
        // The timer must start at 00:0 followed by a digit; after two waited seconds it may no
        // longer read exactly 00:00, which shows the clock runs.
        Assert.Contains("\"00:0", run.Shown("UIRoot/TopInfo/Time"));
        run.Do("wait 2");
        Assert.DoesNotContain("\"00:00\"", run.Shown("UIRoot/TopInfo/Time"));
        Assert.False(run.Printed("Exception"));
    }
    [Fact]
    public void Job08_DrawThreeThenRecycleCostsForty()
    {
        GameRun run = GameRun.Deal();
        string before = run.Cards()["D4"];
        run.Move("draw");
        // A draw must carry D4 away from the stock's screen point, and it must then sit on the
        // same screen row as S4.
        Assert.NotEqual(Engine.ScreenPointOf(Host.Find(before)), Engine.ScreenPointOf(Host.Find(Table + "/Stock")));
        Assert.Equal(Engine.ScreenPointOf(Host.Find(run.Cards()["S4"])).y, Engine.ScreenPointOf(Host.Find(before)).y);
        run.Move("H1>F");
        // The first draw plus these seven make eight draws of three, the 24 cards left after 28
        // are dealt to the columns, so the stock is empty before the recycle.
        for (int i = 0; i < 7; i++)
        {
            run.Move("draw");
        }
        Assert.Equal("110", run.Score());
        run.Move("recycle");
        // Recycling costs 40 points: the 110 from the ace becomes 70.
        Assert.Equal("70", run.Score());
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Table + "/Stock")), Engine.ScreenPointOf(Host.Find(before)));
    }

    [Fact]
    public void Job09_DragMovesByTheRulesAndSpringsBack()
    {
        GameRun run = GameRun.Deal();
        run.Move("H1>F");
        Assert.Equal("110", run.Score());
        // A jack on a queen of the other colour adds 10 (110 to 120), and S11's path must then
        // extend D12's, showing it was stacked there.
        run.Move("S11>D12");
        Assert.Equal("120", run.Score());
        Assert.StartsWith(run.Cards()["D12"] + "/", run.Cards()["S11"]);
        string king = run.Cards()["H13"];
        // A king may not go on a jack, so the refused drag must spring back to the same path and
        // leave the score at 120.
        run.Move("H13>H11");
        Assert.Equal(king, run.Cards()["H13"]);
        Assert.Equal("120", run.Score());
    }

    [Fact]
    public void Job10_TapMovesToFirstFitOrShakes()
    {
        GameRun run = GameRun.Deal();
        run.Do("tap " + run.Cards()["H1"], "wait 1");
        Assert.Equal("110", run.Score());
        string king = run.Cards()["H13"];
        // Tapping a card that fits nowhere must leave it where it was and the score untouched.
        run.Do("tap " + king, "wait 1");
        Assert.Equal(king, run.Cards()["H13"]);
        Assert.Equal("110", run.Score());
    }

    [Fact]
    public void Job11_HintSpendsItemOrOffersShop()
    {
        GameRun run = GameRun.Deal();
        run.Do("tap " + Buttons + "Hint", "wait 0.2");
        Assert.Contains("HINT(Clone)", run.Shown(Table));
        Assert.Equal("9", run.Label(Buttons + "Hint/Count"));
        // Tops H13 H8 H11 H7 S11 H3 D11, no waste card: no move by the hint's rules (the line draws next), nothing spent.
        run.Play("H1>F S11>D12").Do("wait 1", "tap " + Buttons + "Hint", "wait 0.2");
        Assert.DoesNotContain("HINT(Clone)", run.Shown(Table));
        Assert.Equal("9", run.Label(Buttons + "Hint/Count"));
        // After the -9 change to the hint item, the next hint tap must open message 55 in the
        // message panel instead of showing a hint.
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(-9);
        run.Do("tap " + run.Cards()["H13"], "wait 1", "tap " + Buttons + "Hint", "wait 1");
        Assert.Contains(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(55), run.Shown(Message));
    }

    [Fact]
    public void Job12_UndoPutsMoveAndScoreBack()
    {
        GameRun run = GameRun.Deal();
        run.Move("H1>F");
        run.Do("tap " + Buttons + "Undo", "wait 1");
        Assert.Equal("0", run.Score());
        // One undo is spent, and the score drops back from 110 to 0.
        Assert.Equal("11", run.Label(Buttons + "Undo/Count"));
        // H1 returns under three cards of column #3, the fourth column, where the deal put it.
        Assert.Equal(Table + "/CARD(Clone)#3/CARD(Clone)/CARD(Clone)/CARD(Clone)", run.Cards()["H1"]);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(-11);
        run.Move("H1>F");
        run.Do("tap " + Buttons + "Undo", "wait 1");
        Assert.Contains(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(56), run.Shown(Message));
        // With the undo item run down, the undo is refused with message 56, so the move and its
        // 110 points stay.
        Assert.Equal("110", run.Score());
    }

    [Fact]
    public void Job13_ShuffleSpendsItem()
    {
        GameRun run = GameRun.Deal();
        string stockTop = run.Cards()["H12"];
        run.Do("tap " + Buttons + "Shuffle", "wait 5");
        Assert.Equal("9", run.Label(Buttons + "Shuffle/Count"));
        // A shuffle must move the stock's last card H12 to another path and spend one item.
        Assert.NotEqual(stockTop, run.Cards()["H12"]);
        Assert.False(run.Printed("Exception"));
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetShuffleItem(-9);
        run.Do("tap " + Buttons + "Shuffle", "wait 1");
        Assert.Contains(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(66), run.Shown(Message));
    }

    [Fact]
    public void Job14_AutoCompleteWinsWithResult()
    {
        GameRun run = GameRun.Deal();
        run.Play(GameRun.WinningMoves);
        Assert.Contains("All cards are face up", run.Shown(Message));
        // Tapping Ok on the face-up notice starts the automatic finish; 15 seconds leaves room for
        // it and the result popup.
        run.Do("tap " + Message + "/Ok", "wait 15");
        string result = run.Shown("UIRoot/Popups/Result");
        Assert.Contains("WinningStreak \"1\"", result);
        Assert.Contains("BestScore \"", result);
        Assert.False(run.Printed("Exception"));
    }

    [Fact]
    public void Job15_PauseResumeRetry()
    {
        GameRun run = GameRun.Deal();
        run.Move("H1>F");
        run.Do("tap " + Buttons + "Pause", "wait 1");
        Assert.Contains("Resume", run.Shown("UIRoot/Popups/Pause"));
        run.Do("tap UIRoot/Popups/Pause/Retry", "wait 6");
        Assert.Equal("0", run.Score());
        // Retry deals again with the same seed, so H13 is back at column #0 with nothing on it and
        // the score is 0.
        Assert.Equal(Table + "/CARD(Clone)#0", run.Cards()["H13"]);
    }

    [Fact]
    public void Job14_LobbyReturnsAfterResultOrAfterTheFullGaugeIsTapped()
    {
        // Won points that do not fill the gauge: the lobby comes back at once.
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = GameRun.DearLevels, () =>
        {
            // DearLevels keeps the won points short of the gauge, so the lobby must be there right
            // after the win.
            GameRun.Deal().Win();
            Assert.NotNull(Host.Find("UIRoot/HUD/Lobby"));
        });
        // Won points that fill it: the full gauge waits for its tap, then the lobby.
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = "5000,90000,90000,90000,90000,90000,90000,90000,90000", () =>
        {
            // With 5000 as the first value the win fills the gauge, so the lobby stays hidden
            // until the gauge's building is tapped.
            GameRun run = GameRun.Deal().Win();
            Assert.Null(Host.Find("UIRoot/HUD/Lobby"));
            run.Do("tap " + Gauge + "/BUILDING(Clone)", "wait 8");
            Assert.NotNull(Host.Find("UIRoot/HUD/Lobby"));
        });
    }

    [Fact]
    public void Job15_DrawModeChangeWarnsOfTheWinningStreak()
    {
        GameRun.WithDatabase(info => info["BuildLevel"]["0"] = GameRun.DearLevels, () =>
        {
            GameRun run = GameRun.Deal().Win();
            // AnswersPaid is static store state, so the finally block sets it back to false even
            // when a tap throws, keeping it out of other tests.
            Store.InAppStore.AnswersPaid = true;
            try
            {
                run.Do("tap UIRoot/HUD/BottomButtons/Shop", "wait 1", "tap UIRoot/Popups/Shop/Popup/OneCard", "wait 1", "tap " + Message + "/Yes", "wait 2");
            }
            finally
            {
                Store.InAppStore.AnswersPaid = false;
            }
            // The draw mode label is read once the shop is closed, so the last check can prove the
            // new game changed it.
            string mode = run.Do("tap UIRoot/Popups/Shop/Popup/Close", "wait 1").Next().Label("UIRoot/TopInfo/Score/Mode");
            run.Do("tap " + Buttons + "NewGame", "wait 1", "tap " + NewGame, "wait 1");
            Assert.Contains("\"Your winning streak will end! A new game resets your winning streak to 0. Continue?\"", run.Shown(Message));
            run.Do("tap " + Message + "/No", "wait 1");
            GameManager.Instance._playData.SetWinningStreak(1);
            run.Do("tap " + NewGame, "wait 1");
            // Raising the streak before the second New Game tap makes the message quote 2 wins in
            // a row.
            Assert.Contains("You have 2 wins in a row.", run.Shown(Message));
            run.Do("tap " + Message + "/Yes", "wait 8");
            Assert.NotEqual(mode, run.Label("UIRoot/TopInfo/Score/Mode"));
            // Confirming the new game must reset the winning streak points to 0.
            Assert.Equal(0, GameManager.Instance._playData._winningStreakPoint);
        });
    }

    [Fact]
    public void Job16_FocusLossSavesAndNextStartResumes()
    {
        GameRun run = GameRun.Deal();
        run.Move("H1>F");
        // Losing focus saves the game; a second GameRun on the same data folder acts as a fresh
        // launch and must resume the 110-point game.
        run.Do("focus off", "focus on");
        GameRun next = new GameRun(run.DataDir).ToLobby();
        next.Do("wait 5");
        Assert.Equal("110", next.Score());
    }

    [Fact]
    public void GameSavedDuringDrawResumesPlayable()
    {
        GameRun run = GameRun.Deal();
        run.Move("H1>F");
        // Focus is lost straight after the stock tap, before any wait, so the save happens while
        // the draw is under way; the resumed game must still take S11>D12.
        run.Do("tap UIRoot/CardTable/Stock", "focus off");
        GameRun next = new GameRun(run.DataDir).ToLobby();
        next.Do("wait 5");
        next.Move("S11>D12");
        Dictionary<string, string> cards = next.Cards();
        Assert.StartsWith(cards["D12"] + "/", cards["S11"]);
    }

    [Fact]
    public void Job17_DirectionMovesStockAndFoundations()
    {
        GameRun run = GameRun.Deal();
        Vector3 foundation = Engine.ScreenPointOf(Host.Find(Table + "/Foundation0"));
        run.Do("tap " + Buttons + "Pause", "wait 1", "tap UIRoot/Popups/Pause/Direction", "wait 2");
        Assert.NotEqual(foundation, Engine.ScreenPointOf(Host.Find(Table + "/Foundation0")));
    }
    [Fact]
    public void FoundationTakesSuitInOrderOneCardAtATime()
    {
        GameRun run = GameRun.Deal();
        string h3 = run.Cards()["H3"];
        // A three cannot start a foundation, so H3 must keep its path.
        run.Move("H3>F");
        Assert.Equal(h3, run.Cards()["H3"]);
        run.Foundations = 0;
        run.Move("H1>F");
        // H3 may not go onto the ace without H2, so it stays and the score keeps the 110 from the
        // ace.
        run.Move("H3>H1");
        Assert.Equal(h3, run.Cards()["H3"]);
        Assert.Equal("110", run.Score());
        run.Play(GameRun.WinningMoves.Substring(5, GameRun.WinningMoves.IndexOf("C3>C2")).Trim());
        string score = run.Score();
        string c4 = run.Cards()["C4"];
        Assert.StartsWith(c4 + "/", run.Cards()["H3"]);
        // C4 carries H3 on top, so moving it to C3 must be refused, with path and score unchanged.
        run.Move("C4>C3");
        Assert.Equal(c4, run.Cards()["C4"]);
        Assert.Equal(score, run.Score());
    }

    [Fact]
    public void KingOnlyToEmptyColumnAndColourAlternates()
    {
        GameRun run = GameRun.Deal();
        string king = run.Cards()["H13"];
        run.Move("H13>E1");
        Assert.Equal(king, run.Cards()["H13"]);
        string d11 = run.Cards()["D11"];
        // D11 and D12 are both red; colours must alternate, so D11 must keep its path.
        run.Move("D11>D12");
        Assert.Equal(d11, run.Cards()["D11"]);
        run.Play(GameRun.WinningMoves.Substring(0, GameRun.WinningMoves.IndexOf("C13>E1")));
        king = run.Cards()["C13"];
        run.Move("C13>E1");
        // Once WinningMoves has reached this move, C13 must leave its path and land on Column1's
        // screen point.
        Assert.NotEqual(king, run.Cards()["C13"]);
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Table + "/Column1")), Engine.ScreenPointOf(Host.Find(run.Cards()["C13"])));
    }

    [Fact]
    public void UndoOfMoveOffFoundationRestoresScoreAndColumns()
    {
        GameRun run = GameRun.Deal();
        run.Play(GameRun.WinningMoves.Substring(0, GameRun.WinningMoves.IndexOf("D1>F") + 4));
        Assert.Equal("500", run.Score());
        run.Move("S1>D2");
        // The moves up to D1>F give 500; taking S1 back off its foundation costs 100, and the undo
        // below restores the 500.
        Assert.Equal("400", run.Score());
        run.Do("tap " + Buttons + "Undo", "wait 1");
        Assert.Equal("500", run.Score());
        run.Move("C13>E4");
        run.Move("C13>E1");
        Assert.Equal(Engine.ScreenPointOf(Host.Find(Table + "/Column1")), Engine.ScreenPointOf(Host.Find(run.Cards()["C13"])));
    }
}
