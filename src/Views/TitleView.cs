using UnityEngine;

/// <summary>
/// The Title scene: a UI root with its camera and TitleManager, the emblem (sprite with its animation) shown first,
/// then the title object with the title texture (one picture for Japanese, one for the other languages) and the
/// version label.
/// </summary>
public static class TitleView
{
    [SceneView("Title")]
    public static void Build()
    {
        GameObject root = ViewBuilder.Node(null, "TitleUIRoot");
        root.layer = ViewLayers.UI;
        root.AddComponent<UIRoot>();
        ViewBuilder.PixelScale(root);
        root.AddComponent<UIPanel>();

        // Below the system UI camera (InitView.SystemCameraDepth), whose fade covers this scene.
        ViewBuilder.CameraNode(root, "Camera", 0.0f, 1 << ViewLayers.UI, false);

        UISprite emblem = ViewBuilder.Sprite(root, "Emblem", "Emblem");
        emblem.SetDimensions(400, 400);
        emblem.depth = 1;
        Animation emblemAnimation = ViewBuilder.Clip(emblem.gameObject, "EmblemAni", 1.5f);

        GameObject title = ViewBuilder.Node(root, "Title");
        UITexture titleTexture = ViewBuilder.Node<UITexture>(title, "TitleTexture");
        titleTexture.SetDimensions(Screen.width, Screen.height);
        titleTexture.depth = 0;
        UILabel version = ViewBuilder.Label(title, "Version", "", 0.0f, -600.0f);
        version.SetDimensions(200, 30);
        version.depth = 2;

        Texture2D titleDefault = new Texture2D(Screen.width, Screen.height);
        titleDefault.name = "Title_df";
        Texture2D titleJapanese = new Texture2D(Screen.width, Screen.height);
        titleJapanese.name = "Title_ja";

        TitleManager titleManager = root.AddComponent<TitleManager>();
        titleManager._emblemAni = emblemAnimation;
        titleManager._emblem = emblem;
        titleManager._title = title;
        titleManager._version = version;
        titleManager._titleTexture = titleTexture;
        titleManager._texture = new Texture2D[] { titleDefault, titleJapanese };
    }
}
