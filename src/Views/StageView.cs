using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Stage scene: the lobby with the village, the card table, the HUD and the popups. Screen 720 x 1280; the UI
/// camera (orthographicSize 1) sits under the UIRoot at scale 2 / 1280, so a UI local position is pixels from the
/// screen centre and a world unit is 640 pixels. The cards' table is a panel of that UIRoot on the Card layer, seen
/// by MainCamera (which stands where the UI camera stands, with the same size) and touched through the UI camera;
/// particles are on the Particle layer, seen by MainCamera and ParticleCamera. Parts: StageViewCards (CardManager and
/// its table), StageViewVillage (UIVillage and the age item prefab), StageViewHud (IngameUIController, PosManager,
/// ResultCard, the effects), StageViewPopups (the popups).
/// </summary>
public static partial class StageView
{
    /// <summary>Depths of the Stage cameras: the UI camera takes the touches; the system UI camera (Init) is above.</summary>
    private const float MainCameraDepth = 0.0f;
    private const float UICameraDepth = 1.0f;
    private const float ParticleCameraDepth = 2.0f;
    private const float ShareCameraDepth = -2.0f;
    private const float ShareCamera2Depth = -1.0f;

    /// <summary>Panel depths, lowest drawn first; a touch goes to the highest panel that has a collider under it.</summary>
    private const int VillagePanelDepth = 1;
    private const int ScrollPanelDepth = 2;
    private const int CardPanelDepth = 3;
    private const int HudPanelDepth = 5;
    private const int TopInfoPanelDepth = 6;
    private const int ResultCardInDepth = 8;
    private const int ResultCardOutDepth = 9;
    private const int GamePopupDepth = 10;
    private const int PopupDepth = 11;
    private const int NoticeDepth = 12;
    private const int FeedBackDepth = 20;

    /// <summary>The screen in UI pixels; popup backgrounds are taller so they still cover it when PosManager moves them.</summary>
    private const int ScreenWidth = 720;
    private const int ScreenHeight = 1280;
    private const int BlockerHeight = 1480;

    [SceneView("Stage")]
    public static void Build()
    {
        // StageManager first: its Awake sends a Stage started without the Init scene back to Init.
        GameObject stageObj = Root("StageManager", ViewLayers.Default);
        StageManager stageManager = stageObj.AddComponent<StageManager>();
        stageManager._isAdShow = false;
        stageManager._gameKind = GAME_KIND.THREE;
        stageManager.rectx = 0;
        stageManager.recty = 0;
        stageManager.renderx = 720;
        stageManager.rendery = 720;

        LayerManager layerManager = Root("LayerManager", ViewLayers.Default).AddComponent<LayerManager>();
        layerManager._uiLayer = ViewLayers.UI;

        PosManager posManager = Root("PosManager", ViewLayers.Default).AddComponent<PosManager>();

        // The cameras StageManager finds by name. MainCamera and ParticleCamera stand where the UI camera stands, so
        // a point maps to the same screen spot through any of them (CGodsRay and CTouchBoom rely on it).
        Camera mainCamera = ViewBuilder.CameraNode(null, "MainCamera", MainCameraDepth, ViewLayers.Mask(ViewLayers.Card, ViewLayers.Particle), false);
        mainCamera.gameObject.tag = "MainCamera";
        mainCamera.clearFlags = CameraClearFlags.SolidColor;
        ViewBuilder.CameraNode(null, "ParticleCamera", ParticleCameraDepth, ViewLayers.Mask(ViewLayers.Particle), false);
        // The share cameras frame the board for the share picture; enabled only while sharing (SwitchShareCamera),
        // and below the others so they never take a touch or a host tap.
        Camera shareCamera = ViewBuilder.CameraNode(null, "ShareCam", ShareCameraDepth, ViewLayers.Mask(ViewLayers.UI, ViewLayers.Particle), false);
        shareCamera.enabled = false;
        Camera shareCamera2 = ViewBuilder.CameraNode(null, "ShareCam2", ShareCamera2Depth, ViewLayers.Mask(ViewLayers.Card), false);
        shareCamera2.enabled = false;

        CardManager cardManager = Root("CardManager", ViewLayers.Default).AddComponent<CardManager>();
        FontChangeManager fontChangeManager = Root("FontChangeManager", ViewLayers.Default).AddComponent<FontChangeManager>();

        // The UI: one root at scale 2 / 1280 (local units are pixels), its camera touching the UI and Card layers.
        GameObject uiRootObj = Root("UIRoot", ViewLayers.UI);
        UIRoot uiRoot = uiRootObj.AddComponent<UIRoot>();
        ViewBuilder.PixelScale(uiRootObj);
        uiRoot.scalingStyle = UIRoot.Scaling.Constrained;
        uiRoot.manualWidth = ScreenWidth;
        uiRoot.manualHeight = ScreenHeight;
        uiRoot.fitWidth = true;
        uiRoot.fitHeight = true;
        Camera uiCamera = ViewBuilder.CameraNode(uiRootObj, "Camera", UICameraDepth, ViewLayers.Mask(ViewLayers.UI, ViewLayers.Card), true);

        // The particles (fireworks of an age's completion, the win's confetti), placed in pixels like the UI.
        GameObject effects = Root("Effects", ViewLayers.Particle);
        ViewBuilder.PixelScale(effects);

        StageParts parts = new StageParts();
        parts.stage = stageObj;
        parts.uiRoot = uiRoot;
        parts.uiCamera = uiCamera;
        parts.posManager = posManager;
        parts.cardManager = cardManager;

        BuildVillage(parts);
        BuildCardTable(parts);
        GameObject popups = ViewBuilder.Node(uiRootObj, "Popups");
        parts.popups = popups;
        BuildPopups(parts);
        BuildHud(parts, effects);
        BuildShareFrame(parts, stageManager);

        fontChangeManager._fontChangeObjects = parts.fontChanges.ToArray();
    }

    /// <summary>What the parts of the view hand each other while the scene is built.</summary>
    private sealed class StageParts
    {
        public GameObject stage;
        public UIRoot uiRoot;
        public Camera uiCamera;
        public PosManager posManager;
        public CardManager cardManager;
        public GameObject popups;

        public GameObject village;
        public GameObject cardTable;
        public GameObject hud;
        public GameObject config;
        public GameObject help;

        public List<FontChange> fontChanges = new List<FontChange>();
    }

    /// <summary>
    /// The share picture's parts StageManager holds: the capture's texture (at least 720 x 720, the size it reads)
    /// and the direction sprite it places in the frame; both off screen and hidden until a share.
    /// </summary>
    private static void BuildShareFrame(StageParts parts, StageManager stageManager)
    {
        GameObject share = ViewBuilder.Node(parts.uiRoot.gameObject, "Share");
        share.AddComponent<UIPanel>().depth = 0;

        UITexture screenShot = ViewBuilder.Node<UITexture>(share, "ScreenShot", -25300.0f, 0.0f);
        screenShot.SetDimensions(720, 720);
        screenShot.enabled = false;
        stageManager._screenShot = screenShot;

        UISprite direct = Sprite(share, "Direct", "Direct_df", -25300.0f, 50.0f, 300, 120, 1);
        stageManager._directSpr = direct;
    }

    // ---- helpers ---------------------------------------------------------------------------------------------------

    private static GameObject Root(string name, int layer)
    {
        GameObject go = ViewBuilder.Node(null, name);
        go.layer = layer;
        return go;
    }

    private static UIPanel Panel(GameObject parent, string name, int depth, float x = 0.0f, float y = 0.0f)
    {
        UIPanel panel = ViewBuilder.Node<UIPanel>(parent, name, x, y);
        panel.depth = depth;
        return panel;
    }

    private static UISprite Sprite(GameObject parent, string name, string spriteName, float x, float y, int width, int height, int depth)
    {
        UISprite sprite = ViewBuilder.Sprite(parent, name, spriteName, x, y);
        sprite.SetDimensions(width, height);
        sprite.depth = depth;
        return sprite;
    }

    /// <summary>A label drawn with one of MessageManager's fonts (FontChange and ReplaceWordForLanguage need one).</summary>
    private static UILabel Label(GameObject parent, string name, string text, float x, float y, int width, int height, int depth, FONT_KIND font = FONT_KIND.MALGUN)
    {
        UILabel label = ViewBuilder.Label(parent, name, text, x, y);
        label.SetDimensions(width, height);
        label.depth = depth;
        label.bitmapFont = Font(font);
        return label;
    }

    /// <summary>A label whose font FontChangeManager keeps in step with the language.</summary>
    private static UILabel FontLabel(StageParts parts, GameObject parent, string name, string text, float x, float y, int width, int height, int depth, FONT_KIND font = FONT_KIND.MALGUN)
    {
        UILabel label = Label(parent, name, text, x, y, width, height, depth, font);
        FontChange change = label.gameObject.AddComponent<FontChange>();
        change._label = label;
        parts.fontChanges.Add(change);
        return label;
    }

    /// <summary>A label of fixed words: message index of MessageManager, in the language's font.</summary>
    internal static ReplaceWordForLanguage WordLabel(GameObject parent, string name, int index, float x, float y, int width, int height, int depth, FONT_KIND font = FONT_KIND.MALGUN)
    {
        UILabel label = Label(parent, name, string.Empty, x, y, width, height, depth, font);
        ReplaceWordForLanguage replace = label.gameObject.AddComponent<ReplaceWordForLanguage>();
        replace._index = index;
        return replace;
    }

    /// <summary>
    /// A button as NGUI builds one: its sprite (the widget that puts it above what lies under it), a collider the
    /// size of the sprite, and UIButtonClick sending functionName(param) to target.
    /// </summary>
    private static UIButtonClick Button(GameObject parent, string name, GameObject target, string functionName, float x, float y, int width, int height, int depth, string spriteName, string param = null)
    {
        UIButtonClick button = ViewBuilder.Button(parent, name, target, functionName, x, y, width, height);
        button._param = param;
        button._kind = UIButtonClick.CLICK_KIND.CLICK;
        button._clip = AUDIOCLIP.CLICK;
        UISprite sprite = button.gameObject.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.SetDimensions(width, height);
        sprite.depth = depth;
        return button;
    }

    /// <summary>A full-screen dark sprite with a collider: a popup's touches stop at it instead of reaching the lobby.</summary>
    private static UISprite Blocker(GameObject popup)
    {
        UISprite bg = Sprite(popup, "Bg", "PopupBg", 0.0f, 0.0f, ScreenWidth, BlockerHeight, 0);
        bg.color = new Color(0.0f, 0.0f, 0.0f, 0.6f);
        ViewBuilder.Collider(bg.gameObject, ScreenWidth, BlockerHeight);
        return bg;
    }

    /// <summary>
    /// A popup script's object (always active, so its Awake runs with the scene) and its _popup child, a panel that
    /// starts hidden, behind a blocker.
    /// </summary>
    private static GameObject PopupRoot(StageParts parts, string name, out GameObject popup, int depth = PopupDepth)
    {
        GameObject holder = ViewBuilder.Node(parts.popups, name);
        popup = Panel(holder, "Popup", depth).gameObject;
        Blocker(popup);
        popup.SetActive(false);
        return holder;
    }

    /// <summary>A bitmap font asset of the Init view (the prefab view "Font/NAME").</summary>
    private static UIFont Font(FONT_KIND kind)
    {
        GameObject go = Resources.Load<GameObject>("Font/" + kind.ToString());
        return go != null ? go.GetComponent<UIFont>() : null;
    }

    private static UIWidget Widget(GameObject parent, string name, float x, float y, int width, int height)
    {
        UIWidget widget = ViewBuilder.Node<UIWidget>(parent, name, x, y);
        widget.SetDimensions(width, height);
        return widget;
    }

    /// <summary>Anchors a widget's bottom and top edges to the screen (the UIRoot): relative 1 the top, 0 the bottom.</summary>
    private static void AnchorVertical(UIWidget widget, UIRoot root, float relative, int bottom, int top)
    {
        widget.bottomAnchor.Set(root.transform, relative, bottom);
        widget.topAnchor.Set(root.transform, relative, top);
    }
}
