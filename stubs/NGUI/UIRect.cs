// Stand-in for the NGUI toolkit: UIRect, the base of widgets and panels, with its cached transform and its four edge anchors.
using UnityEngine;

/// <summary>
/// A rectangle of the UI. Each edge can be anchored to a target: the edge is placed at
/// lerp(target's near edge, target's far edge, relative) + absolute, in the parent's local space (pixels under a
/// UIRoot, whatever world units its scale makes them). Only edges with a target are placed; anchors are applied on the widget's first frame and on the
/// frame after ResetAnchors.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>One anchored edge: the target's edge picked by relative (0 near/left/bottom, 1 far/right/top, 0.5 centre) plus absolute pixels.</summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.RoundToInt(absolute);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0.0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1.0f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0.0f);
    public AnchorPoint topAnchor = new AnchorPoint(1.0f);

    private bool _anchorsPending = true;

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public abstract float alpha { get; set; }

    private bool HasAnchorTarget()
    {
        return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null;
    }

    /// <summary>Marks the anchors to be applied again on the next frame.</summary>
    public void ResetAnchors()
    {
        _anchorsPending = true;
    }

    private void ApplyAnchors()
    {
        _anchorsPending = false;
        if (HasAnchorTarget())
        {
            OnAnchor();
        }
    }

    /// <summary>Places the rectangle from its anchors; only widgets have a rectangle to place.</summary>
    protected virtual void OnAnchor()
    {
    }

    protected virtual void Update()
    {
        if (_anchorsPending)
        {
            ApplyAnchors();
        }
    }

    /// <summary>
    /// The edges (left, bottom, right, top) of an anchor target in the local space of relativeTo: a widget's rectangle,
    /// a panel's clip region, a camera's view, the screen around a UIRoot, or the target's position as a point.
    /// </summary>
    internal static void GetTargetEdges(Transform target, Transform relativeTo, out float left, out float bottom, out float right, out float top)
    {
        Vector3[] corners = GetWorldCorners(target);
        left = float.MaxValue;
        bottom = float.MaxValue;
        right = float.MinValue;
        top = float.MinValue;
        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(corners[i]) : corners[i];
            left = Mathf.Min(left, p.x);
            right = Mathf.Max(right, p.x);
            bottom = Mathf.Min(bottom, p.y);
            top = Mathf.Max(top, p.y);
        }
    }

    /// <summary>World corners of what a target stands for: bottom-left, top-left, top-right, bottom-right.</summary>
    internal static Vector3[] GetWorldCorners(Transform target)
    {
        UIWidget widget = target.GetComponent<UIWidget>();
        if (widget != null)
        {
            return widget.worldCorners;
        }
        UIPanel panel = target.GetComponent<UIPanel>();
        if (panel != null)
        {
            return panel.worldCorners;
        }
        Camera cam = target.GetComponent<Camera>();
        if (cam != null)
        {
            return CameraCorners(cam, target.position.z);
        }
        UIRoot root = target.GetComponent<UIRoot>();
        if (root != null)
        {
            return ScreenCorners(target.gameObject);
        }
        Vector3 pos = target.position;
        return new Vector3[] { pos, pos, pos, pos };
    }

    /// <summary>The corners of a camera's view in world space at depth z: bottom-left, top-left, top-right, bottom-right.</summary>
    private static Vector3[] CameraCorners(Camera cam, float z)
    {
        Vector3 bl = cam.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
        Vector3 tl = cam.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
        Vector3 tr = cam.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
        Vector3 br = cam.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 0.0f));
        bl.z = tl.z = tr.z = br.z = z;
        return new Vector3[] { bl, tl, tr, br };
    }

    /// <summary>
    /// The screen's corners in world space at go's depth, as the camera that draws go maps them; without such a
    /// camera, the screen centred on go's UIRoot, one of the root's local units a pixel.
    /// </summary>
    internal static Vector3[] ScreenCorners(GameObject go)
    {
        Camera cam = Engine.CameraFor(go);
        if (cam != null)
        {
            return CameraCorners(cam, go.transform.position.z);
        }
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        Transform trans = root != null ? root.transform : go.transform;
        float hw = Screen.width * 0.5f;
        float hh = Screen.height * 0.5f;
        return new Vector3[]
        {
            trans.TransformPoint(new Vector3(-hw, -hh, 0.0f)),
            trans.TransformPoint(new Vector3(-hw, hh, 0.0f)),
            trans.TransformPoint(new Vector3(hw, hh, 0.0f)),
            trans.TransformPoint(new Vector3(hw, -hh, 0.0f)),
        };
    }
}
