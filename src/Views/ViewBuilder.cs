using System;
using UnityEngine;

/// <summary>
/// What a scene or prefab file would hold, written as code: the views build their objects through these helpers.
/// </summary>
public static class ViewBuilder
{
    /// <summary>A child of parent (its layer too) at local (x, y) with local scale 1, as a scene file holds it.</summary>
    public static GameObject Node(GameObject parent, string name, float x = 0.0f, float y = 0.0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        go.transform.localPosition = new Vector3(x, y, 0.0f);
        return go;
    }

    public static T Node<T>(GameObject parent, string name, float x = 0.0f, float y = 0.0f) where T : Component
    {
        return Node(parent, name, x, y).AddComponent<T>();
    }

    public static BoxCollider Collider(GameObject go, float width, float height, bool isTrigger = true)
    {
        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.size = new Vector3(width, height, 1.0f);
        collider.isTrigger = isTrigger;
        return collider;
    }

    public static UIButtonClick Button(GameObject parent, string name, GameObject target, string functionName, float x = 0.0f, float y = 0.0f, float width = 100.0f, float height = 60.0f)
    {
        GameObject go = Node(parent, name, x, y);
        Collider(go, width, height);
        UIButtonClick button = go.AddComponent<UIButtonClick>();
        button._target = target;
        button._functionName = functionName;
        return button;
    }

    public static UILabel Label(GameObject parent, string name, string text = "", float x = 0.0f, float y = 0.0f)
    {
        UILabel label = Node<UILabel>(parent, name, x, y);
        label.text = text;
        return label;
    }

    public static UISprite Sprite(GameObject parent, string name, string spriteName = "", float x = 0.0f, float y = 0.0f)
    {
        UISprite sprite = Node<UISprite>(parent, name, x, y);
        sprite.spriteName = spriteName;
        return sprite;
    }
    /// <summary>
    /// Scales a UI root as NGUI does for the 1280 pixels high screen: 2 / 1280, so the children's local positions and
    /// sizes are pixels while the cameras (size 1) map world units.
    /// </summary>
    public static void PixelScale(GameObject go)
    {
        float scale = 2.0f / 1280.0f;
        go.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// A UI camera as NGUI sets one up under a UIRoot: orthographic, size 1 (the screen is 2 world units high, as a
    /// UIRoot at scale 2 / 1280 makes it 1280 of its pixels), near -10 and far 10 world units around the root's plane,
    /// clearing depth only, showing cullingMask. With events, a UICamera sends touches to the colliders on those layers.
    /// </summary>
    public static Camera CameraNode(GameObject parent, string name, float depth, int cullingMask, bool events)
    {
        GameObject go = Node(parent, name);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 1.0f;
        camera.nearClipPlane = -10.0f;
        camera.farClipPlane = 10.0f;
        camera.depth = depth;
        camera.cullingMask = cullingMask;
        camera.clearFlags = CameraClearFlags.Depth;
        if (events)
        {
            UICamera uiCamera = go.AddComponent<UICamera>();
            uiCamera.eventReceiverMask = cullingMask;
        }
        return camera;
    }

    /// <summary>
    /// Adds a legacy clip of this name and length to go's Animation (added when missing, not playing on its own);
    /// the first clip added is the one Play() plays.
    /// </summary>
    public static Animation Clip(GameObject go, string clipName, float length, WrapMode wrapMode = WrapMode.Once)
    {
        Animation animation = go.GetComponent<Animation>();
        if (animation == null)
        {
            animation = go.AddComponent<Animation>();
            animation.playAutomatically = false;
        }
        AnimationClip clip = new AnimationClip(clipName, length);
        clip.wrapMode = wrapMode;
        animation.AddClip(clip, clipName);
        if (animation.clip == null)
        {
            animation.clip = clip;
        }
        return animation;
    }
}
