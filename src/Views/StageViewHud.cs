using UnityEngine;

/// <summary>
/// The HUD of the Stage (IngameUIController and the widgets PosManager lays out for the banner), the top info panel
/// the flying points cross, the pause and result popups, the win's card rings (ResultCard), the effects and the
/// feedback panel.
/// </summary>
public static partial class StageView
{
    private const float BottomRowY = -590.0f;
    private const float TopButtonX = 300.0f;

    /// <summary>
    /// This needs parts.cardTable, parts.config, parts.help, parts.popups, parts.village,
    /// parts.posManager and parts.uiCamera already set. BuildCardTable and BuildPopups must come
    /// first.
    /// </summary>
    private static void BuildHud(StageParts parts, GameObject effects)
    {
        GameObject uiRootObj = parts.uiRoot.gameObject;
        UIRoot root = parts.uiRoot;
        PosManager pos = parts.posManager;
        GameObject stage = parts.stage;
        GameObject village = parts.village;
        GameObject cards = parts.cardManager.gameObject;

        GameObject hud = Panel(uiRootObj, "HUD", HudPanelDepth).gameObject;
        // This is stored before the popups below are built, because their buttons target
        // parts.hud.
        parts.hud = hud;
        IngameUIController ui = hud.AddComponent<IngameUIController>();
        ui._cardPanel = parts.cardTable.transform;
        ui._uiCamera = parts.uiCamera;
        ui._uiRoots = parts.uiRoot;

        // ---- the lobby: settings, free points by an ad, or the best score of a cleared age ----
        GameObject lobby = ViewBuilder.Node(hud, "Lobby");
        ui._lobbyUI = lobby;

        // Config shares the top-right corner (TopButtonX) with Pause. Config is under Lobby and
        // Pause under GameButtons, and the two nodes are not shown together at the start.
        UIButtonClick config = Button(lobby, "Config", parts.config, "Open", TopButtonX, 605.0f, 80, 48, 2, "Config");
        pos._config = config.GetComponent<UISprite>();
        // The anchor is measured from the root's top. The span -59 to -11 is 48, the button's own
        // height, so its size is kept.
        AnchorVertical(pos._config, root, 1.0f, -59, -11);

        // AdsPoint and BestScore share one spot (230, 215, 200 x 70). BestScore starts hidden, so
        // only the ad button shows at first.
        UIButtonClick adsPoint = Button(lobby, "AdsPoint", stage, "ClickAdsPoint", 230.0f, 215.0f, 200, 70, 2, "AdsPoint");
        ui._adsPointButton = adsPoint.gameObject;
        ui._adsPointLabel = FontLabel(parts, adsPoint.gameObject, "Label", string.Empty, 20.0f, 0.0f, 150, 40, 3);

        UISprite bestScore = Sprite(lobby, "BestScore", "BestScore", 230.0f, 215.0f, 200, 70, 1);
        WordLabel(bestScore.gameObject, "Title", 22, 0.0f, 18.0f, 180, 28, 2);
        ui._bestScoreObj = bestScore.gameObject;
        ui._bestScoreLabel = Label(bestScore.gameObject, "Label", "0", 0.0f, -14.0f, 180, 34, 2, FONT_KIND.MALGUNBD);
        bestScore.gameObject.SetActive(false);

        // ---- the arrows that browse the ages ----
        UIButtonClick left = Button(hud, "LeftArrow", village, "ClickLeftArrow", -320.0f, 400.0f, 60, 52, 2, "ArrowLeft");
        ui._leftArrow = left.gameObject;
        pos._leftArrow = left.GetComponent<UISprite>();
        // The span -266 to -214 is 52, the arrow's height.
        AnchorVertical(pos._leftArrow, root, 1.0f, -266, -214);

        UIButtonClick right = Button(hud, "RightArrow", village, "ClickRightArrow", 320.0f, 400.0f, 60, 52, 2, "ArrowRight");
        ui._rightArrow = right.gameObject;
        pos._rightArrow = right.GetComponent<UISprite>();
        AnchorVertical(pos._rightArrow, root, 1.0f, -266, -214);

        // ---- the lobby's bottom bar ----
        GameObject bottom = ViewBuilder.Node(hud, "BottomButtons");
        ui._bottomButtons = bottom;
        // The bottom bar runs x -300 to 300 in steps of 120, six 100-wide buttons.
        Button(bottom, "Shop", stage, "ClickShop", -300.0f, BottomRowY, 100, 100, 2, "Shop");
        UIButtonClick share = Button(bottom, "Share", stage, "ClickShare", -180.0f, BottomRowY, 100, 100, 2, "Share");
        // The button's corner is at (50, 50). A 30-wide icon centred at (35, 35) spans 20 to 50,
        // so it sits flush in the top-right corner.
        ui._shareIcon = Sprite(share.gameObject, "Icon", "ShareReward", 35.0f, 35.0f, 30, 30, 3).gameObject;
        Button(bottom, "Ranking", stage, "ClickRanking", -60.0f, BottomRowY, 100, 100, 2, "Ranking");
        Button(bottom, "Achieve", stage, "ClickAchieve", 60.0f, BottomRowY, 100, 100, 2, "Achieve");
        Button(bottom, "Facebook", stage, "ClickFacebook", 180.0f, BottomRowY, 100, 100, 2, "Facebook");
        Button(bottom, "Review", stage, "ClickReview", 300.0f, BottomRowY, 100, 100, 2, "Review");

        // ---- the buttons of a game in play ----
        GameObject game = ViewBuilder.Node(hud, "GameButtons");
        ui._gameButtons = game;
        // The help button, in play (UIHelp.Open pauses the game's time).
        UIButtonClick help = Button(game, "Help", parts.help, "Open", -TopButtonX, 605.0f, 80, 48, 2, "Help");
        pos._help = help.GetComponent<UISprite>();
        AnchorVertical(pos._help, root, 1.0f, -59, -11);
        UIButtonClick pause = Button(game, "Pause", stage, "ClickPause", TopButtonX, 605.0f, 80, 48, 2, "Pause");
        pos._pause = pause.GetComponent<UISprite>();
        AnchorVertical(pos._pause, root, 1.0f, -59, -11);
        // The play row runs x -255, -85, 85, 255, 170 apart for 150-wide buttons, which leaves a
        // 20 gap.
        Button(game, "NewGame", stage, "ClickGameMode", -255.0f, BottomRowY, 150, 100, 2, "NewGame");
        UIButtonClick hint = Button(game, "Hint", cards, "ClickHint", -85.0f, BottomRowY, 150, 100, 2, "Hint");
        // At (45, 30) the count sits near the top-right of the 150 x 100 button.
        ui._hintCountLabel = Label(hint.gameObject, "Count", "0", 45.0f, 30.0f, 50, 30, 3);
        UIButtonClick undo = Button(game, "Undo", cards, "ClickUndo", 85.0f, BottomRowY, 150, 100, 2, "Undo");
        ui._undoCountLabel = Label(undo.gameObject, "Count", "0", 45.0f, 30.0f, 50, 30, 3);
        UIButtonClick shuffle = Button(game, "Shuffle", cards, "ClickShuffle", 255.0f, BottomRowY, 150, 100, 2, "Shuffle");
        ui._shuffleCountLabel = Label(shuffle.gameObject, "Count", "0", 45.0f, 30.0f, 50, 30, 3);
        // Play's buttons start hidden, while the lobby's show.
        game.SetActive(false);

        // ---- the winning-streak badge (CardManager shows it; its anchors are the lobby's taller badge or play's) ----
        UIWidget winning = Widget(hud, "WinningStreak", -250.0f, -7.0f, 200, 100);
        // Unlike the top widgets, this one is anchored from the root's bottom (relative 0). The
        // span 583 to 683 is 100, the widget's height.
        AnchorVertical(winning, root, 0.0f, 583, 683);
        pos._winningObj = winning;
        parts.cardManager._winningObj = winning.gameObject;
        UISprite badge = Sprite(winning.gameObject, "Badge", "WinningStreak", 0.0f, 30.0f, 200, 100, 1);
        // The badge spans from 20 below the widget's bottom edge to 80 above it. That keeps its
        // 100 height, lifted 30 over the widget's centre.
        badge.bottomAnchor.Set(winning.transform, 0.0f, -20);
        badge.topAnchor.Set(winning.transform, 0.0f, 80);
        parts.cardManager._winningWidge = badge;
        ReplaceWordForLanguage streakTitle = WordLabel(winning.gameObject, "Title", 28, 0.0f, 20.0f, 180, 28, 2);
        // This needs the UIConfig that BuildConfig adds to parts.config.
        parts.config.GetComponent<UIConfig>()._winningStreakPointReplace = streakTitle;
        parts.cardManager._winningLabel = Label(winning.gameObject, "Label", "0", 0.0f, -15.0f, 180, 40, 2, FONT_KIND.MALGUNBD);
        winning.gameObject.SetActive(false);

        // ---- the balloon of play: its tap gives a bonus item ----
        UIButtonClick balloon = Button(hud, "Balloon", hud, "ClickBalloon", -250.0f, 300.0f, 100, 120, 4, "Balloon");
        ui._balloonObj = balloon.gameObject;
        balloon.gameObject.SetActive(false);

        // ---- over the village: "good job" and the built structure's name (kept with the village panel) ----
        GameObject villageInfo = ViewBuilder.Node(hud, "VillageInfo");
        ui._villageInfoTr = villageInfo.transform;
        GameObject goodjob = Sprite(villageInfo, "Goodjob", "Goodjob", 0.0f, 480.0f, 300, 100, 5).gameObject;
        goodjob.SetActive(false);
        ui._goodjobObj = goodjob;
        UILabel buildComplete = FontLabel(parts, villageInfo, "BuildComplete", string.Empty, 0.0f, 300.0f, 500, 50, 5, FONT_KIND.MALGUNBD);
        // Only the label component is disabled; its object stays active under VillageInfo.
        buildComplete.enabled = false;
        ui._buildCompleteLabel = buildComplete;

        // ---- the win's title, scaled in by ResultCard, with its animation ----
        UISprite youWin = Sprite(hud, "YouWin", "YouWin", 0.0f, 380.0f, 500, 200, 6);
        youWin.enabled = false;
        ui._youWinSpr = youWin;
        ui._youWinAni = ViewBuilder.Clip(youWin.gameObject, "YouWin", 1.0f, WrapMode.Loop);

        // ---- the strip behind the banner ad (PosManager shows it with a banner) ----
        GameObject adBack = Sprite(hud, "AdBack", "AdBack", 0.0f, 590.0f, ScreenWidth, 100, 0).gameObject;
        adBack.SetActive(false);
        pos._adBack = adBack;

        // ---- the top info: score (with the game's draw count) and time; the flying points leave from here ----
        GameObject topInfo = Panel(uiRootObj, "TopInfo", TopInfoPanelDepth).gameObject;
        ui._topInfoPanelTr = topInfo.transform;

        UISprite score = Sprite(topInfo, "Score", "ScoreBg", 0.0f, 605.0f, 240, 34, 1);
        // The span -52 to -18 is 34, the bar's height.
        AnchorVertical(score, root, 1.0f, -52, -18);
        pos._score = score;
        ui._scoreObj = score.gameObject;
        ui._scoreLabel = Label(score.gameObject, "Label", "0", 0.0f, 0.0f, 200, 30, 2, FONT_KIND.MALGUNBD);
        // A 40-wide label at x -150 spans -170 to -130. That puts it just left of the 240-wide
        // bar, whose left edge is -120.
        ui._gameModeLabel = Label(score.gameObject, "Mode", "3", -150.0f, 0.0f, 40, 30, 2, FONT_KIND.MALGUNBD);
        score.gameObject.SetActive(false);

        UISprite time = Sprite(topInfo, "Time", "TimeBg", 0.0f, 564.0f, 200, 40, 1);
        // The span -96 to -56 is 40, the bar's height; the bar sits under the score bar.
        AnchorVertical(time, root, 1.0f, -96, -56);
        pos._time = time;
        ui._timeObj = time.gameObject;
        ui._timeLabel = Label(time.gameObject, "Label", "00:00", 0.0f, 0.0f, 160, 34, 2);
        time.gameObject.SetActive(false);

        // The popups below take their button targets from parts.hud, assigned above.
        BuildPausePopup(parts, ui);
        BuildResultPopup(parts, ui);
        BuildResultCard(parts);
        BuildEffects(parts, ui, effects);

        UIPanel feedBack = Panel(uiRootObj, "FeedBack", FeedBackDepth);
        feedBack.gameObject.AddComponent<FeedBackUI>();
    }

    /// <summary>The pause popup: resume, the same deal again, and the card side.</summary>
    private static void BuildPausePopup(StageParts parts, IngameUIController ui)
    {
        GameObject hud = parts.hud;
        // This needs parts.popups to exist. The blocker is added before the buttons.
        GameObject popup = Panel(parts.popups, "Pause", GamePopupDepth).gameObject;
        Blocker(popup);
        WordLabel(popup, "Title", 29, 0.0f, 300.0f, 400, 60, 2, FONT_KIND.MALGUNBD);

        UIButtonClick resume = Button(popup, "Resume", hud, "ClickPauseResume", 0.0f, 150.0f, 300, 100, 2, "Button");
        WordLabel(resume.gameObject, "Label", 31, 0.0f, 0.0f, 260, 50, 3);
        UIButtonClick retry = Button(popup, "Retry", hud, "ClickPauseRetry", 0.0f, 20.0f, 300, 100, 2, "Button");
        WordLabel(retry.gameObject, "Label", 32, 0.0f, 0.0f, 260, 50, 3);

        WordLabel(popup, "DirectionTitle", 16, 0.0f, -90.0f, 300, 40, 2);
        UIButtonClick direction = Button(popup, "Direction", hud, "ClickPauseDirection", 0.0f, -160.0f, 300, 100, 2, "Button");
        ui._pauseDirectionLabel = FontLabel(parts, direction.gameObject, "Label", string.Empty, 0.0f, 0.0f, 260, 50, 3);

        ui._pausePopup = popup;
        // PosManager gets the panel's transform for layout; IngameUIController gets the object for
        // showing it.
        parts.posManager._pausePanel = popup.transform;
        popup.SetActive(false);
    }

    /// <summary>The result popup of a won game: score, time, best score, winning streak; OK (a share is the lobby's).</summary>
    private static void BuildResultPopup(StageParts parts, IngameUIController ui)
    {
        GameObject popup = Panel(parts.popups, "Result", GamePopupDepth).gameObject;
        Blocker(popup);
        WordLabel(popup, "Title", 36, 0.0f, 300.0f, 400, 60, 2, FONT_KIND.MALGUNBD);

        ui._resultScoreLabel = ResultRow(popup, "Score", 20, 180.0f);
        ui._resultTimeLabel = ResultRow(popup, "Time", 21, 100.0f);
        ui._resultBestScoreLabel = ResultRow(popup, "BestScore", 22, 20.0f);
        ui._resultWinningStreakLabel = ResultRow(popup, "WinningStreak", 28, -60.0f);

        UIButtonClick ok = Button(popup, "Ok", parts.hud, "ClickResultOk", 0.0f, -200.0f, 300, 100, 2, "Button");
        WordLabel(ok.gameObject, "Label", 0, 0.0f, 0.0f, 260, 50, 3);

        ui._resultPopup = popup;
        parts.posManager._resultpanel = popup.transform;
        popup.SetActive(false);
    }

    /// <summary>
    /// One row of the result: the title at x -130 and its value at x 130, on the same y.
    /// </summary>
    private static UILabel ResultRow(GameObject popup, string name, int titleIndex, float y)
    {
        WordLabel(popup, name + "Title", titleIndex, -130.0f, y, 240, 50, 2);
        return Label(popup, name, "0", 130.0f, y, 240, 50, 2, FONT_KIND.MALGUNBD);
    }

    /// <summary>
    /// The win's two rings of cards around the centre (PosManager places them over the village): eight inside,
    /// twelve outside, each card's face and number fixed here; ResultCard sets their depths and flies them out.
    /// </summary>
    private static void BuildResultCard(StageParts parts)
    {
        GameObject holder = ViewBuilder.Node(parts.uiRoot.gameObject, "ResultCard", 0.0f, 380.0f);
        ResultCard resultCard = holder.AddComponent<ResultCard>();
        parts.posManager._resultCard = holder.transform;

        GameObject popup = ViewBuilder.Node(holder, "Popup");
        resultCard._popup = popup;

        string[] suits = { "S", "H", "D", "C" };

        UIPanel inPanel = Panel(popup, "In", ResultCardInDepth);
        int inCount = 8;
        resultCard._in = inPanel.transform;
        resultCard._inTr = new Transform[inCount];
        resultCard._inSpr = new UISprite[inCount];
        resultCard._inNumberSpr = new UISprite[inCount];
        for (int i = 0; i < inCount; i++)
        {
            // Aces and kings of the four suits.
            string suit = suits[i % 4];
            // i 0..3 give aces in S, H, D, C order, and i 4..7 give kings; for example i 5 is H,
            // 13.
            int number = i < 4 ? 1 : 13;
            RingCard(inPanel.gameObject, "Card" + i, suit, number, out resultCard._inTr[i], out resultCard._inSpr[i], out resultCard._inNumberSpr[i]);
        }
        inPanel.gameObject.SetActive(false);

        UIPanel outPanel = Panel(popup, "Out", ResultCardOutDepth);
        int outCount = 12;
        resultCard._out = outPanel.transform;
        resultCard._outTr = new Transform[outCount];
        resultCard._outSpr = new UISprite[outCount];
        resultCard._outNumberSpr = new UISprite[outCount];
        for (int i = 0; i < outCount; i++)
        {
            // Jacks, queens and kings of the four suits.
            string suit = suits[i % 4];
            // i / 4 steps the rank: i 0..3 give 11, 4..7 give 12 and 8..11 give 13. For example i
            // 9 is H, 13.
            int number = 11 + i / 4;
            RingCard(outPanel.gameObject, "Card" + i, suit, number, out resultCard._outTr[i], out resultCard._outSpr[i], out resultCard._outNumberSpr[i]);
        }
        outPanel.gameObject.SetActive(false);

        popup.SetActive(false);
    }

    private static void RingCard(GameObject parent, string name, string suit, int number, out Transform tr, out UISprite face, out UISprite numberSpr)
    {
        GameObject card = ViewBuilder.Node(parent, name);
        tr = card.transform;
        // Ranks up to 10 use the plain suit sprite, for example "S" for an ace. Face cards use
        // suit plus rank, for example "S11".
        string faceName = number <= 10 ? suit : suit + number;
        face = Sprite(card, "Sprite", faceName, 0.0f, 0.0f, CardWidth, CardHeight, 0);
        // The number sprite is named by the rank itself, "1" to "13", and placed at the card's top
        // left.
        numberSpr = Sprite(card, "Number", number.ToString(), -30.0f, 45.0f, 24, 30, 1);
    }

    /// <summary>The fireworks of a completed age (with their sound) and the win's confetti.</summary>
    private static void BuildEffects(StageParts parts, IngameUIController ui, GameObject effects)
    {
        GameObject fireWorks = ViewBuilder.Node(effects, "FireWorks", 34.0f, 13.1f);
        // This sets the same x and y again, adding z 121.6, which Node does not take.
        fireWorks.transform.localPosition = new Vector3(34.0f, 13.1f, 121.6f);
        ParticleSystem fireWorksParticle = fireWorks.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule fireWorksMain = fireWorksParticle.main;
        fireWorksMain.duration = 1.0f;
        fireWorksMain.loop = true;
        // With playOnAwake off, the fireworks stay still until played; once played, they repeat
        // every second.
        fireWorksMain.playOnAwake = false;
        AudioSource fireWorksSource = fireWorks.AddComponent<AudioSource>();
        fireWorksSource.playOnAwake = false;
        FireWorksSoundManager fireWorksManager = fireWorks.AddComponent<FireWorksSoundManager>();
        fireWorksManager._particle = fireWorksParticle;
        fireWorksManager._audioSource = fireWorksSource;
        ui._fireWorksSoundManager = fireWorksManager;
        parts.posManager._fireWork = fireWorks.transform;

        GameObject colorPaper = ViewBuilder.Node(effects, "ColorPaper", 0.0f, 380.0f);
        ParticleSystem colorPaperParticle = colorPaper.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule colorPaperMain = colorPaperParticle.main;
        colorPaperMain.duration = 3.0f;
        // The confetti is a single 3-second burst, not looped.
        colorPaperMain.loop = false;
        colorPaperMain.playOnAwake = false;
        ui._colorPaper = colorPaperParticle;
    }
}
