using UnityEngine;

/// <summary>
/// The village of the Stage: UIVillage on the village panel (PosManager._villagePanel), its background and title,
/// and the horizontal list of ages (CUIListView over a clipped scroll view, one age item a screen width apart).
/// </summary>
public static partial class StageView
{
    /// <summary>Where the ages' list sits in the village panel without a banner (PosManager moves it).</summary>
    private const float ScrollY = 382.0f;
    private const int ScrollClipHeight = 300;

    private static void BuildVillage(StageParts parts)
    {
        GameObject village = Panel(parts.uiRoot.gameObject, "Village", VillagePanelDepth).gameObject;
        parts.village = village;
        parts.posManager._villagePanel = village.transform;

        UIVillage uiVillage = village.AddComponent<UIVillage>();
        uiVillage._atlases = new UIAtlas[]
        {
            VillageAtlasPrefabs.Load(VillageAtlasPrefabs.StoneAge),
            VillageAtlasPrefabs.Load(VillageAtlasPrefabs.MiddleAge),
            VillageAtlasPrefabs.Load(VillageAtlasPrefabs.IndustrialAge),
        };

        // The backdrop of the age (its atlas follows the selected age); taller than the screen for the banner's move.
        UISprite background = Sprite(village, "Background", "Background", 0.0f, 0.0f, ScreenWidth, BlockerHeight, 0);
        background.atlas = uiVillage._atlases[0];
        uiVillage._bgSpr = background;

        // The scroll object PosManager moves, holding the list and the age's title under it.
        GameObject scrollRoot = ViewBuilder.Node(village, "ScrollRoot", 0.0f, ScrollY);
        parts.posManager._scrollObj = scrollRoot.transform;

        UIPanel scrollPanel = Panel(scrollRoot, "ScrollView", ScrollPanelDepth);
        scrollPanel.clipping = UIPanel.Clipping.SoftClip;
        scrollPanel.baseClipRegion = new Vector4(0.0f, 0.0f, ScreenWidth, ScrollClipHeight);
        UIScrollView scrollView = scrollPanel.gameObject.AddComponent<UIScrollView>();
        scrollView.movement = UIScrollView.Movement.Horizontal;
        scrollView.restrictWithinPanel = true;

        UICenterOnChild centerOnChild = ViewBuilder.Node<UICenterOnChild>(scrollPanel.gameObject, "Grid");
        centerOnChild.springStrength = 35.0f;

        CUIListView listView = scrollPanel.gameObject.AddComponent<CUIListView>();
        listView._itemPrefab = Resources.Load<GameObject>(AgeItemPrefab.Path);
        listView._scrollView = scrollView;
        listView._centerOnChild = centerOnChild;
        listView._itemSpacing = ScreenWidth;

        uiVillage._listView = listView;
        uiVillage._scroll = scrollView;
        uiVillage._scrollPanel = scrollPanel;
        uiVillage._centerOnChild = centerOnChild;

        // "<age> <level> / 9", over the bottom edge of the age's picture.
        uiVillage._ageTitle = FontLabel(parts, scrollRoot, "AgeTitle", string.Empty, 0.0f, -165.0f, 400, 40, 30, FONT_KIND.MALGUNBD);
    }
}

/// <summary>
/// The age item CUIListView repeats, one for each age (named "Age0", "Age1" ... in the list): CAge with its sound
/// source, the ground (which also takes the drags that scroll the list), the nine level sprites and effect spots
/// under the village object, the drifting clouds, the coming-soon title and the lock.
/// </summary>
public static class AgeItemPrefab
{
    public const string Path = "Prefab/Village/Age";

    /// <summary>The age's picture; MoveCloud keeps the clouds inside (-265..265, -135..135).</summary>
    private const int GroundWidth = 530;
    private const int GroundHeight = 270;

    [PrefabView(Path)]
    public static GameObject Build()
    {
        GameObject root = ViewBuilder.Node(null, "Age");
        root.layer = ViewLayers.UI;

        CAge age = root.AddComponent<CAge>();
        AudioSource source = root.AddComponent<AudioSource>();
        source.playOnAwake = false;

        // The ground: its atlas is the age's (CAge.Init); the lowest widget, so a gauge on the village takes a tap.
        UISprite ground = ViewBuilder.Sprite(root, "Ground", "Ground");
        ground.SetDimensions(GroundWidth, GroundHeight);
        ground.depth = 1;
        ViewBuilder.Collider(ground.gameObject, GroundWidth, GroundHeight);
        ground.gameObject.AddComponent<UIDragScrollView>();
        age._ground = ground;

        // The village: nine structures (sprite, depth and place from the age table) and the spots of their
        // effects and gauge.
        GameObject village = ViewBuilder.Node(root, "Village");
        age._object = village;
        age._levelObjs = new UISprite[9];
        age._effectPos = new Transform[9];
        for (int i = 0; i < 9; i++)
        {
            UISprite level = ViewBuilder.Sprite(village, "Level" + i, i.ToString());
            level.SetDimensions(120, 120);
            level.depth = 10 + i;
            level.enabled = false;
            age._levelObjs[i] = level;
        }
        for (int i = 0; i < 9; i++)
        {
            age._effectPos[i] = ViewBuilder.Node(village, "Effect" + i).transform;
        }

        // Two clouds drifting across the picture; each comes back in at its start point after leaving it.
        age._clounds = new MoveCloud[]
        {
            Cloud(village, "Cloud0", -150.0f, 90.0f),
            Cloud(village, "Cloud1", 120.0f, -40.0f),
        };

        GameObject comingSoon = ViewBuilder.Node(root, "ComingSoon");
        UILabel title = ViewBuilder.Label(comingSoon, "Title");
        title.SetDimensions(400, 80);
        title.depth = 40;
        age._title = title;
        StageView.WordLabel(comingSoon, "Message", 60, 0.0f, -60.0f, 400, 40, 40);
        comingSoon.SetActive(false);
        age._comingSoonObj = comingSoon;

        UILabel lockLabel = ViewBuilder.Label(root, "Lock", string.Empty, 0.0f, -60.0f);
        lockLabel.SetDimensions(400, 40);
        lockLabel.depth = 40;
        lockLabel.enabled = false;
        age._lock = lockLabel;

        UISprite lockIcon = ViewBuilder.Sprite(root, "LockIcon", "Lock", 0.0f, 20.0f);
        lockIcon.SetDimensions(80, 100);
        lockIcon.depth = 40;
        lockIcon.enabled = false;
        age._lockIcon = lockIcon;

        return root;
    }

    private static MoveCloud Cloud(GameObject parent, string name, float x, float y)
    {
        UISprite sprite = ViewBuilder.Sprite(parent, name, "Cloud", x, y);
        sprite.SetDimensions(140, 70);
        sprite.depth = 30;
        sprite.alpha = 0.8f;
        MoveCloud cloud = sprite.gameObject.AddComponent<MoveCloud>();
        // [0] after a run to the right and down: back in at the top left; [1] after a run to the left and up.
        cloud._startPoint = new Vector3[] { new Vector3(-250.0f, 120.0f, 0.0f), new Vector3(250.0f, -120.0f, 0.0f) };
        return cloud;
    }
}

/// <summary>
/// The village's atlases, one an age as the age table's "atlas" column counts them (0 stone, 1 middle, 2 industrial);
/// UIVillage also takes its background from them. Blank: nothing is drawn.
/// </summary>
public static class VillageAtlasPrefabs
{
    public const string StoneAge = "Atlas/Village/StoneAge";
    public const string MiddleAge = "Atlas/Village/MiddleAge";
    public const string IndustrialAge = "Atlas/Village/IndustrialAge";

    public static UIAtlas Load(string path)
    {
        GameObject go = Resources.Load<GameObject>(path);
        return go != null ? go.GetComponent<UIAtlas>() : null;
    }

    [PrefabView(StoneAge)]
    public static GameObject BuildStoneAge()
    {
        return Atlas("StoneAge");
    }

    [PrefabView(MiddleAge)]
    public static GameObject BuildMiddleAge()
    {
        return Atlas("MiddleAge");
    }

    [PrefabView(IndustrialAge)]
    public static GameObject BuildIndustrialAge()
    {
        return Atlas("IndustrialAge");
    }

    private static GameObject Atlas(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<UIAtlas>();
        return go;
    }
}
