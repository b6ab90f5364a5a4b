using UnityEngine;

/// <summary>
/// The building gauge of the structure under construction: CBuilding with its percent label and check mark on the
/// gauge's front, the filled slide, the animations "popupGo" (a point arrives) and "popupGoLoop" (full, waiting for
/// the tap) and a button that sends ClickComplete to itself.
/// </summary>
public static class BuildingPrefab
{
    [PrefabView("Prefab/ObjectPool/BUILDING")]
    public static GameObject Build()
    {
        GameObject root = new GameObject("BUILDING");
        root.layer = ViewLayers.UI;

        ViewBuilder.Clip(root, "popupGo", 0.3f);
        ViewBuilder.Clip(root, "popupGoLoop", 1.0f, WrapMode.Loop);

        UISprite percentBg = ViewBuilder.Sprite(root, "PercentBg", "PercentBg");
        percentBg.SetDimensions(160, 40);
        percentBg.depth = 20;

        UISprite slide = ViewBuilder.Sprite(percentBg.gameObject, "Slide", "PercentSlide");
        slide.SetDimensions(150, 30);
        slide.depth = 21;
        slide.type = UIBasicSprite.Type.Filled;
        slide.fillDirection = UIBasicSprite.FillDirection.Horizontal;
        slide.fillAmount = 0.0f;

        UISprite forwardBg = ViewBuilder.Sprite(percentBg.gameObject, "ForwardBg", "PercentForward");
        forwardBg.SetDimensions(160, 40);
        forwardBg.depth = 22;

        UILabel label = ViewBuilder.Label(forwardBg.gameObject, "Label", "0%");
        label.SetDimensions(100, 30);
        label.depth = 23;

        UISprite check = ViewBuilder.Sprite(forwardBg.gameObject, "Check", "Check");
        check.SetDimensions(40, 40);
        check.depth = 23;
        check.enabled = false;

        // The tap on a full gauge; UIButtonClick needs its BoxCollider first.
        ViewBuilder.Collider(root, 160.0f, 60.0f);
        UIButtonClick button = root.AddComponent<UIButtonClick>();
        button._target = root;
        button._functionName = "ClickComplete";

        root.AddComponent<CBuilding>();
        return root;
    }
}

/// <summary>A point flying from the board to the building gauge: FlyingPoint, its sprite and an AudioSource.</summary>
public static class FlyingPointPrefab
{
    [PrefabView("Prefab/ObjectPool/FLYINGPOINT")]
    public static GameObject Build()
    {
        GameObject root = new GameObject("FLYINGPOINT");
        root.layer = ViewLayers.UI;

        UISprite point = root.AddComponent<UISprite>();
        point.spriteName = "Point";
        point.SetDimensions(40, 40);
        point.depth = 50;
        AudioSource audioSource = root.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;

        FlyingPoint flyingPoint = root.AddComponent<FlyingPoint>();
        flyingPoint._pointSpr = point;
        return root;
    }
}

/// <summary>
/// The particle effects of the village, on the particle layer (drawn by the main and particle cameras): god rays over
/// a finished structure (looping until returned), the burst on the gauge's tap (once; it returns itself when the
/// particle stops) and the effects the age table names on built structures (looping; _poolName its own pool).
/// </summary>
public static class EffectPrefabs
{
    [PrefabView("Prefab/ObjectPool/GODSRAY")]
    public static GameObject BuildGodsRay()
    {
        GameObject root = Root("GODSRAY");
        root.AddComponent<CGodsRay>()._particle = Particle(root, 2.0f, 1.0f, true);
        return root;
    }

    [PrefabView("Prefab/ObjectPool/TOUCHBOOM")]
    public static GameObject BuildTouchBoom()
    {
        GameObject root = Root("TOUCHBOOM");
        root.AddComponent<CTouchBoom>()._particle = Particle(root, 0.5f, 0.5f, false);
        return root;
    }

    [PrefabView("Prefab/ObjectPool/FIRE")]
    public static GameObject BuildFire()
    {
        return StructureEffect(POOL_NAME.FIRE);
    }

    [PrefabView("Prefab/ObjectPool/CAVEFIRE")]
    public static GameObject BuildCaveFire()
    {
        return StructureEffect(POOL_NAME.CAVEFIRE);
    }

    [PrefabView("Prefab/ObjectPool/LIGHTBUG")]
    public static GameObject BuildLightBug()
    {
        return StructureEffect(POOL_NAME.LIGHTBUG);
    }

    [PrefabView("Prefab/ObjectPool/CHURCHLIGHT")]
    public static GameObject BuildChurchLight()
    {
        return StructureEffect(POOL_NAME.CHURCHLIGHT);
    }

    [PrefabView("Prefab/ObjectPool/FACTORYSMOKE")]
    public static GameObject BuildFactorySmoke()
    {
        return StructureEffect(POOL_NAME.FACTORYSMOKE);
    }

    [PrefabView("Prefab/ObjectPool/SHIPSMOKE")]
    public static GameObject BuildShipSmoke()
    {
        return StructureEffect(POOL_NAME.SHIPSMOKE);
    }

    private static GameObject StructureEffect(POOL_NAME poolName)
    {
        GameObject root = Root(poolName.ToString());
        StructureEffect effect = root.AddComponent<StructureEffect>();
        effect._particle = Particle(root, 2.0f, 2.0f, true);
        effect._poolName = poolName;
        return root;
    }

    private static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        root.layer = ViewLayers.Particle;
        return root;
    }

    private static ParticleSystem Particle(GameObject go, float duration, float lifetime, bool loop)
    {
        ParticleSystem particle = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = particle.main;
        main.duration = duration;
        main.startLifetime = lifetime;
        main.loop = loop;
        main.playOnAwake = loop;
        return particle;
    }
}
