using UnityEngine;

/// <summary>
/// The Init scene: the object "GameManager", kept through every scene by GameManager's DontDestroyOnLoad, with the
/// managers that live as long as the game and the system UI (fade, loading, circle fade, message popup) under
/// SystemUIRoot, drawn and touched through its own UI camera above every scene's cameras.
/// </summary>
public static class InitView
{
    /// <summary>Depth of the system UI camera: above the Title and Stage cameras, so its popups are drawn on top.</summary>
    public const float SystemCameraDepth = 10.0f;

    [SceneView("Init")]
    public static void Build()
    {
        GameObject root = ViewBuilder.Node(null, "GameManager");
        root.layer = ViewLayers.Default;

        // GameManager first: its Awake (Init) and Start (language, tables, save, Title) run before the other
        // managers' Start, MessagePopupManager.Start reading the language among them.
        GameManager gameManager = root.AddComponent<GameManager>();
        gameManager.FILENAME = "PlayerData";
        gameManager.MARKET_URL_ANDROID = "market://details?id=com.example.solitaire";
        gameManager.STICKYHANDS_FACEBOOK_URL = "https://www.facebook.com/example";
        gameManager._fadeColor = new Color[] { new Color(0.1f, 0.59f, 0.14f, 1.0f), new Color(0.0f, 0.62f, 0.753f, 1.0f) };

        root.AddComponent<GameData>();

        MessageManager messageManager = root.AddComponent<MessageManager>();
        messageManager._fonts = new UIFont[] { Font("MALGUN"), Font("MALGUNBD"), Font("MEIRYO") };

        // SoundManager: the BGM source on its own object, effects on the child "DefaultAudioSource".
        AudioSource bgmSource = root.AddComponent<AudioSource>();
        bgmSource.playOnAwake = false;
        bgmSource.loop = true;
        root.AddComponent<SoundManager>();
        AudioSource effectSource = ViewBuilder.Node<AudioSource>(root, "DefaultAudioSource");
        effectSource.playOnAwake = false;

        root.AddComponent<ObjectPool>();
        root.AddComponent<FireBaseAnalyticsManager>();
        root.AddComponent<FireBaseDatabaseManager>();

        AdmobManager admobManager = root.AddComponent<AdmobManager>();
        admobManager._googleBaner = "ADMOB_BANNER_ID";
        admobManager._googlefullBannerId = "ADMOB_INTERSTITIAL_ID";
        admobManager._iosBaner = "ADMOB_IOS_BANNER_ID";
        admobManager._iosfullBannerId = "ADMOB_IOS_INTERSTITIAL_ID";

        root.AddComponent<SocialManager>();
        root.AddComponent<AdjustManager>();
        root.AddComponent<FacebookManager>();
        root.AddComponent<GeneralShare>();

        // The popup's buttons send ClickYes/ClickNo/ClickOk to this object.
        root.AddComponent<MessagePopupManager>();

        // AppLovin sends its callbacks to the object named "AdsManager".
        AdsManager adsManager = ViewBuilder.Node<AdsManager>(root, "AdsManager");
        adsManager._androidAppid = "ADCOLONY_APP_ID";
        adsManager._androidZoneid = "ADCOLONY_ZONE_ID";
        adsManager._iosAppid = "ADCOLONY_IOS_APP_ID";
        adsManager._iosZoneid = "ADCOLONY_IOS_ZONE_ID";

        BuildSystemUI(root, messageManager._fonts[0]);
    }

    private static void BuildSystemUI(GameObject root, UIFont messageFont)
    {
        GameObject uiRoot = ViewBuilder.Node(root, "SystemUIRoot");
        uiRoot.layer = ViewLayers.UI;
        uiRoot.AddComponent<UIRoot>();
        ViewBuilder.PixelScale(uiRoot);

        ViewBuilder.CameraNode(uiRoot, "Camera", SystemCameraDepth, 1 << ViewLayers.UI, true);

        // Loading indicator, shown by GameManager.OnLoading.
        UIPanel loadingPanel = ViewBuilder.Node<UIPanel>(uiRoot, "LoadingPanel");
        loadingPanel.depth = 90;

        // Circle wipe: the texture's material has the shader floats _Distance and _Color.
        UIPanel loadFadePanel = ViewBuilder.Node<UIPanel>(uiRoot, "LoadFadePanel");
        loadFadePanel.depth = 95;
        UITexture loadCircle = ViewBuilder.Node<UITexture>(loadFadePanel.gameObject, "LoadCircle");
        loadCircle.SetDimensions(Screen.width, Screen.height);
        Material circleMaterial = new Material(Shader.Find("Custom/LoadCircle"));
        circleMaterial.name = "LoadCircle";
        loadCircle.material = circleMaterial;
        loadCircle.enabled = false;

        // Full-screen fade sprite; its collider swallows touches while it is shown.
        UIPanel fadePanel = ViewBuilder.Node<UIPanel>(uiRoot, "FadePanel");
        fadePanel.depth = 100;
        UISprite fadeSprite = ViewBuilder.Sprite(fadePanel.gameObject, "FadeSpr", "White");
        fadeSprite.SetDimensions(Screen.width, Screen.height);
        ViewBuilder.Collider(fadeSprite.gameObject, Screen.width, Screen.height, false);

        // The message popup: active when the scene loads (MessagePopupManager finds it, then hides it) and above
        // the fade, whose sprite is still opaque when a popup comes.
        UIPanel messagePanel = ViewBuilder.Node<UIPanel>(uiRoot, "MessagePanel");
        messagePanel.depth = 200;
        GameObject popup = messagePanel.gameObject;

        UILabel title = ViewBuilder.Label(popup, "Title", "", 0.0f, 150.0f);
        title.SetDimensions(500, 40);
        title.bitmapFont = messageFont;
        title.depth = 2;

        UILabel message = ViewBuilder.Label(popup, "Message", "", 0.0f, 30.0f);
        message.SetDimensions(500, 180);
        message.bitmapFont = messageFont;
        message.depth = 2;

        PopupButton(popup, root, "Yes", "ClickYes", -130.0f);
        PopupButton(popup, root, "No", "ClickNo", 130.0f);
        PopupButton(popup, root, "Ok", "ClickOk", 0.0f);
    }

    private static void PopupButton(GameObject popup, GameObject target, string name, string functionName, float x)
    {
        UIButtonClick button = ViewBuilder.Button(popup, name, target, functionName, x, -130.0f, 200.0f, 80.0f);
        UISprite sprite = button.gameObject.AddComponent<UISprite>();
        sprite.spriteName = "Btn_" + name;
        sprite.SetDimensions(200, 80);
        sprite.depth = 3;
    }

    /// <summary>A bitmap font asset (the prefab view "Font/NAME"); the game tells fonts apart by name.</summary>
    private static UIFont Font(string name)
    {
        return Resources.Load<GameObject>("Font/" + name).GetComponent<UIFont>();
    }
}

/// <summary>The bitmap fonts MessageManager._fonts holds, in FONT_KIND order; blank: nothing is drawn.</summary>
public static class FontAssets
{
    [PrefabView("Font/MALGUN")]
    public static GameObject BuildMalgun()
    {
        return Build("MALGUN");
    }

    [PrefabView("Font/MALGUNBD")]
    public static GameObject BuildMalgunBold()
    {
        return Build("MALGUNBD");
    }

    [PrefabView("Font/MEIRYO")]
    public static GameObject BuildMeiryo()
    {
        return Build("MEIRYO");
    }

    private static GameObject Build(string name)
    {
        GameObject go = new GameObject(name);
        go.layer = ViewLayers.UI;
        go.AddComponent<UIFont>();
        return go;
    }
}
