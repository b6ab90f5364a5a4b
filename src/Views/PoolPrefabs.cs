using UnityEngine;

/// <summary>
/// The card game's pool prefabs, loaded by ObjectPool as "Prefab/ObjectPool/" + POOL_NAME: the card, the four hint
/// cards, the shuffle card and the touch feedback. Sizes are pixels of the UI root (its local units).
/// </summary>
public static class CardPrefab
{
    /// <summary>A card's size in UI pixels (widgets and collider).</summary>
    public const int Width = 92;
    public const int Height = 128;

    /// <summary>
    /// How far the card's face lies below its pivot: the pivot (the transform's position, where CardManager places
    /// cards and where a touch lands) is 15 pixels under the top edge, in the strip a covering child (35 pixels
    /// lower) leaves visible, so the head of a run can be touched and dragged.
    /// </summary>
    public const float FaceY = -(Height / 2 - 15);

    /// <summary>Where the rank sits on a card (top left corner).</summary>
    public const float NumberX = -28.0f;
    public const float NumberY = 42.0f;

    /// <summary>
    /// CCard on a root tagged "Card" with a collider (a trigger while pressed, meeting the cards and bases it is
    /// dragged over), a kinematic rigidbody for those trigger contacts, and the AudioSource of its sounds; the child
    /// "Card" shakes (its Animation's default clip) and holds the face ("Sprite"), the back and the rank ("Number").
    /// </summary>
    [PrefabView("Prefab/ObjectPool/CARD")]
    public static GameObject Build()
    {
        GameObject root = new GameObject("CARD");
        root.layer = ViewLayers.Card;
        root.tag = ViewLayers.CardTag;

        ViewBuilder.Collider(root, Width, Height, false).center = new Vector3(0.0f, FaceY, 0.0f);
        Rigidbody body = root.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        AudioSource audioSource = root.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;

        GameObject card = ViewBuilder.Node(root, "Card", 0.0f, FaceY);
        ViewBuilder.Clip(card, "CardShake", 0.3f);

        UISprite face = ViewBuilder.Sprite(card, "Sprite", "S");
        face.SetDimensions(Width, Height);
        face.depth = 1;
        UISprite back = ViewBuilder.Sprite(card, "Back", "0_Back");
        back.SetDimensions(Width, Height);
        back.depth = 3;
        UISprite number = ViewBuilder.Sprite(card, "Number", "1", NumberX, NumberY);
        number.SetDimensions(28, 36);
        number.depth = 2;

        CCard cCard = root.AddComponent<CCard>();
        cCard._poolName = POOL_NAME.CARD;
        return root;
    }
}

/// <summary>
/// A hint card: CHintCard on a root widget (the card's size; its alpha fades the whole hint), with the rank
/// ("Number") and the face ("Sprite"); _poolName is its own pool, where ObjectOff returns it.
/// </summary>
public static class HintCardPrefab
{
    [PrefabView("Prefab/ObjectPool/SPADEHINT")]
    public static GameObject BuildSpade()
    {
        return Build(POOL_NAME.SPADEHINT);
    }

    [PrefabView("Prefab/ObjectPool/DIAMONDHINT")]
    public static GameObject BuildDiamond()
    {
        return Build(POOL_NAME.DIAMONDHINT);
    }

    [PrefabView("Prefab/ObjectPool/CLOVERHINT")]
    public static GameObject BuildClover()
    {
        return Build(POOL_NAME.CLOVERHINT);
    }

    [PrefabView("Prefab/ObjectPool/HEARTHINT")]
    public static GameObject BuildHeart()
    {
        return Build(POOL_NAME.HEARTHINT);
    }

    private static GameObject Build(POOL_NAME poolName)
    {
        GameObject root = new GameObject(poolName.ToString());
        root.layer = ViewLayers.Card;

        UIWidget widget = root.AddComponent<UIWidget>();
        widget.SetDimensions(CardPrefab.Width, CardPrefab.Height);

        UISprite number = ViewBuilder.Sprite(root, "Number", "1", CardPrefab.NumberX, CardPrefab.NumberY);
        number.SetDimensions(28, 36);
        number.depth = 2;
        UISprite face = ViewBuilder.Sprite(root, "Sprite", "S");
        face.SetDimensions(CardPrefab.Width, CardPrefab.Height);
        face.depth = 1;

        CHintCard hint = root.AddComponent<CHintCard>();
        hint._poolName = poolName;
        return root;
    }
}

/// <summary>A card back flying during a shuffle: CShuffleCard, its back sprite on the root and an AudioSource.</summary>
public static class ShuffleCardPrefab
{
    [PrefabView("Prefab/ObjectPool/SHUFFLECARD")]
    public static GameObject Build()
    {
        GameObject root = new GameObject("SHUFFLECARD");
        root.layer = ViewLayers.Card;

        UISprite back = root.AddComponent<UISprite>();
        back.spriteName = "0_Back";
        back.SetDimensions(CardPrefab.Width, CardPrefab.Height);
        AudioSource audioSource = root.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;

        CShuffleCard shuffleCard = root.AddComponent<CShuffleCard>();
        shuffleCard._back = back;
        return root;
    }
}

/// <summary>
/// The touch feedback: a sprite that grows and fades out over 0.2 s of unscaled time (FeedBackObject plays its two
/// tweens from the start, then returns itself after 0.2 s).
/// </summary>
public static class FeedBackPrefab
{
    [PrefabView("Prefab/ObjectPool/FEEDBACK")]
    public static GameObject Build()
    {
        GameObject root = new GameObject("FEEDBACK");
        root.layer = ViewLayers.UI;

        UISprite sprite = root.AddComponent<UISprite>();
        sprite.spriteName = "FeedBack";
        sprite.SetDimensions(80, 80);
        sprite.depth = 300;

        TweenAlpha tweenAlpha = root.AddComponent<TweenAlpha>();
        tweenAlpha.from = 1.0f;
        tweenAlpha.to = 0.0f;
        tweenAlpha.duration = 0.2f;
        tweenAlpha.ignoreTimeScale = true;
        tweenAlpha.enabled = false;

        TweenScale tweenScale = root.AddComponent<TweenScale>();
        tweenScale.from = new Vector3(0.5f, 0.5f, 1.0f);
        tweenScale.to = new Vector3(1.5f, 1.5f, 1.0f);
        tweenScale.duration = 0.2f;
        tweenScale.ignoreTimeScale = true;
        tweenScale.enabled = false;

        FeedBackObject feedBack = root.AddComponent<FeedBackObject>();
        feedBack._tweenAlpha = tweenAlpha;
        feedBack._tweenScale = tweenScale;
        return root;
    }
}
