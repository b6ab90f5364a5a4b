using UnityEngine;

/// <summary>
/// The card table of the Stage: the panel cards are parented to (IngameUIController._cardPanel) and every spot
/// CardManager reads, all direct children of that panel, since CardManager uses their localPosition as the cards'
/// own. The stock, waste and foundation spots are moved by CardManager.SwitchCardPos (left or right hand); the
/// positions given here are the left-hand ones.
/// </summary>
public static partial class StageView
{
    /// <summary>Where the table's panel sits: its top row (y 156 in the panel) stays below the village.</summary>
    private const float CardTableY = -30.0f;
    private const float TopRowY = 156.0f;
    private const float ColumnY = 0.0f;
    private const float ColumnSpacing = 100.0f;
    /// <summary>The spots are the size of a card (the CARD prefab's).</summary>
    private const int CardWidth = CardPrefab.Width;
    private const int CardHeight = CardPrefab.Height;

    private static void BuildCardTable(StageParts parts)
    {
        CardManager cardManager = parts.cardManager;

        GameObject table = Panel(parts.uiRoot.gameObject, "CardTable", CardPanelDepth, 0.0f, CardTableY).gameObject;
        table.layer = ViewLayers.Card;
        parts.cardTable = table;

        // The board under the cards; UIVillage tints it with the selected age's colour.
        UISprite board = Sprite(table, "Board", "CardBoard", 0.0f, -220.0f, ScreenWidth, 880, -1);
        parts.village.GetComponent<UIVillage>()._cardBoardBackSpr = board;

        // The hint sound plays on CardManager's own source.
        AudioSource hintSource = cardManager.gameObject.AddComponent<AudioSource>();
        hintSource.playOnAwake = false;
        cardManager._audioSource = hintSource;

        // The stock: the refresh sprite shows under the face-down pile, and a tap on it once the stock is empty
        // turns the waste back (AppearCard). Cards lying on it are drawn, and so touched, above it.
        UISprite stock = Sprite(table, "Stock", "0_Refresh", -300.0f, TopRowY, CardWidth, CardHeight, 0);
        ViewBuilder.Collider(stock.gameObject, CardWidth, CardHeight).center = new Vector3(0.0f, CardPrefab.FaceY, 0.0f);
        stock.gameObject.AddComponent<AppearCard>();
        cardManager._backCardPos = stock.transform;
        cardManager._refreshSpr = stock;

        // The waste and its three slots: [0] the card to play, [1] the next, [2] the stacked ones.
        GameObject waste = ViewBuilder.Node(table, "Waste", -200.0f, TopRowY);
        cardManager._appearCardPos = waste.transform;
        cardManager._appearCardPoses = new Transform[]
        {
            ViewBuilder.Node(waste, "Slot0", 70.0f, 0.0f).transform,
            ViewBuilder.Node(waste, "Slot1", 35.0f, 0.0f).transform,
            ViewBuilder.Node(waste, "Slot2", 0.0f, 0.0f).transform,
        };

        // The four foundations: spot, drop base (tag UpBase, line ONE..FOUR, RESULT_1..4) and the "A" sprite.
        cardManager._upCardBasePoses = new Transform[4];
        cardManager._upBase = new CardBasePos[4];
        cardManager._aSpr = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            UISprite a = Sprite(table, "Foundation" + i, "0_A", i * ColumnSpacing, TopRowY, CardWidth, CardHeight, 0);
            CardBasePos basePos = Base(a.gameObject, ViewLayers.UpBaseTag, (CARD_LINE)i, (INDEX_KIND)((int)INDEX_KIND.RESULT_1 + i));
            cardManager._upCardBasePoses[i] = a.transform;
            cardManager._upBase[i] = basePos;
            cardManager._aSpr[i] = a;
        }

        // The seven columns: spot, drop base for a king (tag BotBase, line ONE..SEVEN, BOT_1..7) and the "K" sprite.
        cardManager._cardBasePoses = new Transform[7];
        cardManager._botBase = new CardBasePos[7];
        cardManager._kSpr = new UISprite[7];
        for (int i = 0; i < 7; i++)
        {
            UISprite k = Sprite(table, "Column" + i, "0_K", -300.0f + i * ColumnSpacing, ColumnY, CardWidth, CardHeight, 0);
            CardBasePos basePos = Base(k.gameObject, ViewLayers.BotBaseTag, (CARD_LINE)i, (INDEX_KIND)((int)INDEX_KIND.BOT_1 + i));
            cardManager._cardBasePoses[i] = k.transform;
            cardManager._botBase[i] = basePos;
            cardManager._kSpr[i] = k;
        }
    }

    /// <summary>A drop base: a solid collider the dragged card's trigger meets, tagged for CCard.</summary>
    private static CardBasePos Base(GameObject go, string tag, CARD_LINE line, INDEX_KIND indexKind)
    {
        go.tag = tag;
        // The collider lies where a card placed on the spot shows its face (CardPrefab.FaceY below the pivot).
        ViewBuilder.Collider(go, CardWidth, CardHeight, false).center = new Vector3(0.0f, CardPrefab.FaceY, 0.0f);
        CardBasePos basePos = go.AddComponent<CardBasePos>();
        basePos._cardLine = line;
        basePos._indexKind = indexKind;
        return basePos;
    }
}
