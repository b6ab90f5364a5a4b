// Stand-in for the NGUI toolkit: UIPanel, the group that draws its widgets, with its alpha, depth and clip region.
using UnityEngine;

/// <summary>
/// A panel: widgets below it are drawn by it. A clipping panel shows only what lies inside its clip region
/// (baseClipRegion moved by clipOffset, in the panel's local space); scrolling moves the panel one way and the clip
/// offset the other, so the region stays put on screen while the content moves. Touches outside a clipping
/// panel's region do not reach the widgets inside it.
/// </summary>
public class UIPanel : UIRect
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
    }

    [SerializeField] private float _alpha = 1.0f;
    [SerializeField] private int _depth;
    [SerializeField] private Clipping _clipping = Clipping.None;
    [SerializeField] private Vector4 _clipRange = new Vector4(0.0f, 0.0f, 300.0f, 200.0f);
    [SerializeField] private Vector2 _clipOffset;

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    public Clipping clipping
    {
        get { return _clipping; }
        set { _clipping = value; }
    }

    /// <summary>The clip region as set: centre x, centre y, width, height in the panel's local space.</summary>
    public Vector4 baseClipRegion
    {
        get { return _clipRange; }
        set { _clipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return _clipOffset; }
        set { _clipOffset = value; }
    }

    /// <summary>
    /// The region in use: the base region moved by the clip offset; without clipping, the screen as seen from the panel.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (_clipping != Clipping.None)
            {
                return new Vector4(_clipRange.x + _clipOffset.x, _clipRange.y + _clipOffset.y, _clipRange.z, _clipRange.w);
            }
            Vector3[] screen = ScreenCorners(gameObject);
            Vector3 bl = transform.InverseTransformPoint(screen[0]);
            Vector3 tr = transform.InverseTransformPoint(screen[2]);
            return new Vector4((bl.x + tr.x) * 0.5f, (bl.y + tr.y) * 0.5f, Mathf.Abs(tr.x - bl.x), Mathf.Abs(tr.y - bl.y));
        }
    }

    /// <summary>Corners of the final clip region in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float hw = r.z * 0.5f;
            float hh = r.w * 0.5f;
            Transform trans = transform;
            return new Vector3[]
            {
                trans.TransformPoint(new Vector3(r.x - hw, r.y - hh, 0.0f)),
                trans.TransformPoint(new Vector3(r.x - hw, r.y + hh, 0.0f)),
                trans.TransformPoint(new Vector3(r.x + hw, r.y + hh, 0.0f)),
                trans.TransformPoint(new Vector3(r.x + hw, r.y - hh, 0.0f)),
            };
        }
    }

    /// <summary>Asks the panel to rebuild its draw calls; nothing is drawn here, so there is nothing to rebuild.</summary>
    public void Refresh()
    {
    }

    /// <summary>Whether a world point lies inside the clip region (always true without clipping).</summary>
    internal bool IsInsideClip(Vector3 worldPos)
    {
        if (_clipping != Clipping.SoftClip && _clipping != Clipping.TextureMask)
        {
            return true;
        }
        Vector3 p = transform.InverseTransformPoint(worldPos);
        Vector4 r = finalClipRegion;
        return p.x >= r.x - r.z * 0.5f && p.x <= r.x + r.z * 0.5f && p.y >= r.y - r.w * 0.5f && p.y <= r.y + r.w * 0.5f;
    }
}
