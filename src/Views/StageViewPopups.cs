using UnityEngine;

/// <summary>
/// The popups of the Stage, each script on an always-active object under UIRoot/Popups with its _popup panel
/// (hidden at the start, a blocker behind its buttons): settings, shop, daily reward, notices, double-point chance,
/// new game with a draw-mode change, review, help and the balloon bonus.
/// </summary>
public static partial class StageView
{
    /// <summary>
    /// BuildConfig sets parts.config and BuildHelp sets parts.help, which the HUD's buttons target,
    /// so this must run before BuildHud.
    /// </summary>
    private static void BuildPopups(StageParts parts)
    {
        BuildConfig(parts);
        BuildShop(parts);
        BuildDaily(parts);
        BuildNotice(parts);
        BuildDoublePoint(parts);
        BuildNewGame(parts);
        BuildReview(parts);
        BuildHelp(parts);
        BuildBalloonBonus(parts);
    }

    /// <summary>Settings: music and effects on/off, language left/right, card side left/right, close.</summary>
    private static void BuildConfig(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "Config", out popup);
        // The HUD's Config button and its streak title lookup use this holder.
        parts.config = holder;
        UIConfig config = holder.AddComponent<UIConfig>();
        config._popup = popup;

        config._titleReplace = WordLabel(popup, "Title", 11, 0.0f, 320.0f, 400, 60, 2, FONT_KIND.MALGUNBD);

        UIButtonClick bgm = Button(popup, "Bgm", holder, "ClickBgm", -120.0f, 170.0f, 160, 120, 2, "Bgm");
        config._bgmSprite = bgm.GetComponent<UISprite>();
        UIButtonClick effect = Button(popup, "Effect", holder, "ClickEffect", 120.0f, 170.0f, 160, 120, 2, "Effect");
        config._effectSprite = effect.GetComponent<UISprite>();

        Button(popup, "LanguageLeft", holder, "ClickLanguageLeft", -220.0f, 20.0f, 80, 80, 2, "ArrowLeft");
        config._languagelabel = FontLabel(parts, popup, "Language", string.Empty, 0.0f, 20.0f, 300, 50, 2);
        Button(popup, "LanguageRight", holder, "ClickLanguageRight", 220.0f, 20.0f, 80, 80, 2, "ArrowRight");

        Button(popup, "DirectionLeft", holder, "ClickDirectionLeft", -220.0f, -120.0f, 80, 80, 2, "ArrowLeft");
        config._directionLabel = FontLabel(parts, popup, "Direction", string.Empty, 0.0f, -120.0f, 300, 50, 2);
        Button(popup, "DirectionRight", holder, "ClickDirectionRight", 220.0f, -120.0f, 80, 80, 2, "ArrowRight");

        Button(popup, "Close", holder, "Close", 0.0f, -280.0f, 200, 90, 2, "Close");
    }

    /// <summary>
    /// The shop: no-ads and one-card items, the seven packs with their price labels (in PURCHASE_KIND order, the
    /// buttons' _param the kind's number), the hidden restore button and close.
    /// </summary>
    private static void BuildShop(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "Shop", out popup);
        UIShop shop = holder.AddComponent<UIShop>();
        shop._popup = popup;

        WordLabel(popup, "Title", 9, 0.0f, 450.0f, 400, 60, 2, FONT_KIND.MALGUNBD);

        // The button's _param is the kind's number as text, the same way Pack sets it.
        UIButtonClick noAds = Button(popup, "NoAds", holder, "ClickPurchase", -150.0f, 330.0f, 260, 100, 2, "ShopNoAds", ((int)PURCHASE_KIND.NOADS).ToString());
        WordLabel(noAds.gameObject, "Label", 63, 0.0f, 20.0f, 240, 36, 3);
        shop._noadsBtn = noAds;
        shop._noadsBtnSpr = noAds.GetComponent<UISprite>();
        shop._noadsPriceLabel = FontLabel(parts, noAds.gameObject, "Price", string.Empty, 0.0f, -25.0f, 240, 36, 3);

        UIButtonClick oneCard = Button(popup, "OneCard", holder, "ClickPurchase", 150.0f, 330.0f, 260, 100, 2, "ShopOneCard", ((int)PURCHASE_KIND.ONECARD).ToString());
        WordLabel(oneCard.gameObject, "Label", 58, 0.0f, 20.0f, 240, 36, 3);
        shop._onecardBtn = oneCard;
        shop._onecardBtnSpr = oneCard.GetComponent<UISprite>();
        shop._onecardPriceLabel = FontLabel(parts, oneCard.gameObject, "Price", string.Empty, 0.0f, -25.0f, 240, 36, 3);

        // Special is centred at x 0 and is 560 wide, against the others' 260, so it spans both
        // columns.
        shop._priceLabel = new UILabel[]
        {
            Pack(popup, holder, "Hint5", PURCHASE_KIND.HINT5, -150.0f, 200.0f, 260),
            Pack(popup, holder, "Hint25", PURCHASE_KIND.HINT25, 150.0f, 200.0f, 260),
            Pack(popup, holder, "Undo5", PURCHASE_KIND.UNDO5, -150.0f, 80.0f, 260),
            Pack(popup, holder, "Undo25", PURCHASE_KIND.UNDO25, 150.0f, 80.0f, 260),
            Pack(popup, holder, "Shuffle5", PURCHASE_KIND.SHUFFLE5, -150.0f, -40.0f, 260),
            Pack(popup, holder, "Shuffle25", PURCHASE_KIND.SHUFFLE25, 150.0f, -40.0f, 260),
            Pack(popup, holder, "Special", PURCHASE_KIND.SPECIAL, 0.0f, -160.0f, 560),
        };

        // UIShop hides it at once: no restore flow.
        shop._resotre = Button(popup, "Restore", holder, "ClickRestore", -150.0f, -300.0f, 240, 90, 2, "Restore").gameObject;

        Button(popup, "Close", holder, "Close", 150.0f, -300.0f, 240, 90, 2, "Close");
    }

    private static UILabel Pack(GameObject popup, GameObject shop, string name, PURCHASE_KIND kind, float x, float y, int width)
    {
        // The sprite name is "Shop" plus the pack name, for example "ShopHint5". The price label
        // is 20 narrower than its button, 240 or 540.
        UIButtonClick button = Button(popup, name, shop, "ClickPurchase", x, y, width, 100, 2, "Shop" + name, ((int)kind).ToString());
        return Label(button.gameObject, "Price", string.Empty, 0.0f, -25.0f, width - 20, 36, 3);
    }

    /// <summary>The daily reward: one item, or two side by side; a button takes it.</summary>
    private static void BuildDaily(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "Daily", out popup);
        UIDaily daily = holder.AddComponent<UIDaily>();
        daily._popup = popup;

        WordLabel(popup, "Title", 37, 0.0f, 250.0f, 400, 60, 2, FONT_KIND.MALGUNBD);

        GameObject oneItem = ViewBuilder.Node(popup, "OneItem");
        daily._oneItem = oneItem;
        daily._oneItemSpr = Sprite(oneItem, "Sprite", "DailyHint", 0.0f, 60.0f, 160, 160, 2);
        daily._oneItemLabel = FontLabel(parts, oneItem, "Label", string.Empty, 0.0f, -60.0f, 300, 50, 2);

        GameObject twoItem = ViewBuilder.Node(popup, "TwoItem");
        daily._twoItem = twoItem;
        daily._twoItemSprs = new UISprite[]
        {
            Sprite(twoItem, "Sprite0", "DailyHint", -130.0f, 60.0f, 160, 160, 2),
            Sprite(twoItem, "Sprite1", "DailyUndo", 130.0f, 60.0f, 160, 160, 2),
        };
        daily._twoItemLabels = new UILabel[]
        {
            FontLabel(parts, twoItem, "Label0", string.Empty, -130.0f, -60.0f, 240, 50, 2),
            FontLabel(parts, twoItem, "Label1", string.Empty, 130.0f, -60.0f, 240, 50, 2),
        };
        // The two-item layout starts hidden; the one-item layout shows by default.
        twoItem.SetActive(false);

        UIButtonClick ok = Button(popup, "Ok", holder, "ClickOkBtn", 0.0f, -200.0f, 300, 100, 2, "Button");
        WordLabel(ok.gameObject, "Label", 38, 0.0f, 0.0f, 260, 50, 3);
    }

    /// <summary>
    /// A notice: its picture (a tap opens the link UINotice puts in the button's _param) and the close button
    /// UINotice shows once the picture is in.
    /// </summary>
    private static void BuildNotice(StageParts parts)
    {
        GameObject popup;
        // Unlike the other popups, this one is given NoticeDepth.
        GameObject holder = PopupRoot(parts, "Notice", out popup, NoticeDepth);
        UINotice notice = holder.AddComponent<UINotice>();
        notice._popup = popup;

        UITexture image = ViewBuilder.Node<UITexture>(popup, "Image", 0.0f, 0.0f);
        image.SetDimensions(600, 800);
        image.depth = 2;
        // The collider matches the 600 x 800 picture, so a tap anywhere on it triggers the link.
        ViewBuilder.Collider(image.gameObject, 600, 800);
        UIButtonClick link = image.gameObject.AddComponent<UIButtonClick>();
        link._target = holder;
        link._functionName = "ClickLink";
        link._kind = UIButtonClick.CLICK_KIND.CLICK;
        notice._texture = image;
        notice._click = link;

        // The picture's corner is at (300, 400). A 90-wide button at (250, 450) overhangs its top
        // edge, and depth 3 draws it over the picture's 2.
        UIButtonClick close = Button(popup, "Close", holder, "ClosePopup", 250.0f, 450.0f, 90, 90, 3, "Close");
        notice._closeButton = close.gameObject;
    }

    /// <summary>The double-point chance: the game's points, an ad doubles them, or close.</summary>
    private static void BuildDoublePoint(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "DoublePoint", out popup);
        UIDoublePointChance doublePoint = holder.AddComponent<UIDoublePointChance>();
        doublePoint._popup = popup;

        WordLabel(popup, "Title", 49, 0.0f, 250.0f, 400, 60, 2, FONT_KIND.MALGUNBD);
        WordLabel(popup, "Message", 50, 0.0f, 150.0f, 560, 80, 2);
        doublePoint._pointLabel = Label(popup, "Point", "0", 0.0f, 40.0f, 300, 60, 2, FONT_KIND.MALGUNBD);

        UIButtonClick watch = Button(popup, "Watch", holder, "ClickDoublePoint", 0.0f, -100.0f, 300, 100, 2, "ButtonAd");
        // The button label uses the same word, 49, as the title.
        WordLabel(watch.gameObject, "Label", 49, 0.0f, 0.0f, 260, 50, 3);
        Button(popup, "Close", holder, "Close", 0.0f, -230.0f, 200, 90, 2, "Close");
    }

    /// <summary>
    /// A new game in the other draw mode: the question, the start button (with the ad icon unless the one-card item
    /// is owned, and the no-video note when no ad is ready), close.
    /// </summary>
    private static void BuildNewGame(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "NewGame", out popup);
        UINewGameCardChange newGame = holder.AddComponent<UINewGameCardChange>();
        newGame._popup = popup;

        WordLabel(popup, "Title", 33, 0.0f, 250.0f, 400, 60, 2, FONT_KIND.MALGUNBD);
        newGame._content = FontLabel(parts, popup, "Content", string.Empty, 0.0f, 120.0f, 560, 120, 2);
        newGame._pointLabel = Label(popup, "Point", string.Empty, 0.0f, 30.0f, 300, 50, 2);

        UIButtonClick start = Button(popup, "Start", holder, "ClickNewGameCardChange", 0.0f, -90.0f, 320, 100, 2, "ButtonAd");
        newGame._newGameAdBtn = start;
        newGame._adIcon = Sprite(start.gameObject, "AdIcon", "AdIcon", -110.0f, 0.0f, 60, 50, 3);
        // The label is shifted right by 35.1 to clear the ad icon at x -110 on the left.
        newGame._newGameLabelTr = WordLabel(start.gameObject, "Label", 33, 35.1f, -3.8f, 220, 50, 3).transform;

        GameObject noAd = WordLabel(popup, "NoAd", 26, 0.0f, -165.0f, 300, 40, 2).gameObject;
        noAd.SetActive(false);
        newGame._noAdObj = noAd;

        Button(popup, "Close", holder, "Close", 0.0f, -260.0f, 200, 90, 2, "Close");
    }

    /// <summary>The review prompt: rate (param 0), later (1), never (2). PosManager moves its panel.</summary>
    private static void BuildReview(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "Review", out popup);
        UIReview review = holder.AddComponent<UIReview>();
        review._popup = popup;
        parts.posManager._reviewPanel = popup.transform;

        WordLabel(popup, "Title", 45, 0.0f, 250.0f, 400, 60, 2, FONT_KIND.MALGUNBD);
        WordLabel(popup, "Message", 47, 0.0f, 140.0f, 560, 100, 2);

        // _param carries the choice as text: "0" rate, "1" later, "2" never.
        UIButtonClick rate = Button(popup, "Rate", holder, "ClickButton", 0.0f, 0.0f, 300, 100, 2, "Button", "0");
        WordLabel(rate.gameObject, "Label", 45, 0.0f, 0.0f, 260, 50, 3);
        UIButtonClick later = Button(popup, "Later", holder, "ClickButton", 0.0f, -120.0f, 300, 100, 2, "Button", "1");
        WordLabel(later.gameObject, "Label", 46, 0.0f, 0.0f, 260, 50, 3);
        UIButtonClick never = Button(popup, "Never", holder, "ClickButton", 0.0f, -240.0f, 300, 100, 2, "Button", "2");
        WordLabel(never.gameObject, "Label", 8, 0.0f, 0.0f, 260, 50, 3);
    }

    /// <summary>Help: the rules' picture and close (opened by the HUD's help button).</summary>
    private static void BuildHelp(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "Help", out popup);
        // This holder is what the HUD's Help button opens.
        parts.help = holder;
        UIHelp help = holder.AddComponent<UIHelp>();
        help._popup = popup;

        WordLabel(popup, "Title", 43, 0.0f, 500.0f, 400, 60, 2, FONT_KIND.MALGUNBD);
        Sprite(popup, "Page", "HelpPage", 0.0f, 20.0f, 620, 860, 1);
        Button(popup, "Close", holder, "Close", 0.0f, -500.0f, 200, 90, 2, "Close");
    }

    /// <summary>The balloon's bonus: the item and its count, OK takes it.</summary>
    private static void BuildBalloonBonus(StageParts parts)
    {
        GameObject popup;
        GameObject holder = PopupRoot(parts, "BalloonBonus", out popup);
        UIBalloonBonus bonus = holder.AddComponent<UIBalloonBonus>();
        bonus._popup = popup;

        WordLabel(popup, "Title", 51, 0.0f, 250.0f, 400, 60, 2, FONT_KIND.MALGUNBD);
        bonus._itemSpr = Sprite(popup, "Item", "DailyHint", 0.0f, 60.0f, 160, 160, 2);
        bonus._itemLabel = FontLabel(parts, popup, "Label", string.Empty, 0.0f, -60.0f, 300, 50, 2);

        UIButtonClick ok = Button(popup, "Ok", holder, "ClickOk", 0.0f, -200.0f, 300, 100, 2, "Button");
        WordLabel(ok.gameObject, "Label", 0, 0.0f, 0.0f, 260, 50, 3);
    }
}
