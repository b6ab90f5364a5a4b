// Stand-in for the NGUI toolkit: UIWidget, a drawable rectangle holding its colour, alpha, depth and size.
using UnityEngine;

/// <summary>
/// A widget: width x height pixels centred on its transform, drawn in depth order inside the nearest UIPanel above
/// it. Nothing is drawn here; the values are held for the code, for the touch handling (UICamera picks the collider
/// whose widget is drawn on top) and for the host.
/// </summary>
public class UIWidget : UIRect
{
    [SerializeField] private Color _color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    [SerializeField] private int _width = 100;
    [SerializeField] private int _height = 100;
    [SerializeField] private int _depth;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public override float alpha
    {
        get { return _color.a; }
        set { _color = new Color(_color.r, _color.g, _color.b, value); }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    public int width
    {
        get { return _width; }
        set { _width = Mathf.Max(2, value); }
    }

    public int height
    {
        get { return _height; }
        set { _height = Mathf.Max(2, value); }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float hw = _width * 0.5f;
            float hh = _height * 0.5f;
            Transform trans = transform;
            return new Vector3[]
            {
                trans.TransformPoint(new Vector3(-hw, -hh, 0.0f)),
                trans.TransformPoint(new Vector3(-hw, hh, 0.0f)),
                trans.TransformPoint(new Vector3(hw, hh, 0.0f)),
                trans.TransformPoint(new Vector3(hw, -hh, 0.0f)),
            };
        }
    }

    /// <summary>The alpha as drawn: the widget's own alpha times the alpha of every panel above it.</summary>
    public float finalAlpha
    {
        get
        {
            float a = _color.a;
            Transform trans = transform;
            while (trans != null)
            {
                UIPanel p = trans.GetComponent<UIPanel>();
                if (p != null)
                {
                    a *= p.alpha;
                }
                trans = trans.parent;
            }
            return a;
        }
    }

    /// <summary>
    /// Snaps the widget to whole pixels (and, for a texture, takes the texture's size).
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }

    /// <summary>
    /// Places the anchored edges; an edge without a target stays where it is, and when only one edge of a pair is
    /// anchored the widget keeps its size and moves.
    /// </summary>
    protected override void OnAnchor()
    {
        Transform parent = transform.parent;
        Vector3 pos = transform.localPosition;

        float left = pos.x - _width * 0.5f;
        float right = pos.x + _width * 0.5f;
        float bottom = pos.y - _height * 0.5f;
        float top = pos.y + _height * 0.5f;

        float tl, tb, tr, tt;
        if (leftAnchor.target != null)
        {
            GetTargetEdges(leftAnchor.target, parent, out tl, out tb, out tr, out tt);
            left = Mathf.Lerp(tl, tr, leftAnchor.relative) + leftAnchor.absolute;
            if (rightAnchor.target == null)
            {
                right = left + _width;
            }
        }
        if (rightAnchor.target != null)
        {
            GetTargetEdges(rightAnchor.target, parent, out tl, out tb, out tr, out tt);
            right = Mathf.Lerp(tl, tr, rightAnchor.relative) + rightAnchor.absolute;
            if (leftAnchor.target == null)
            {
                left = right - _width;
            }
        }
        if (bottomAnchor.target != null)
        {
            GetTargetEdges(bottomAnchor.target, parent, out tl, out tb, out tr, out tt);
            bottom = Mathf.Lerp(tb, tt, bottomAnchor.relative) + bottomAnchor.absolute;
            if (topAnchor.target == null)
            {
                top = bottom + _height;
            }
        }
        if (topAnchor.target != null)
        {
            GetTargetEdges(topAnchor.target, parent, out tl, out tb, out tr, out tt);
            top = Mathf.Lerp(tb, tt, topAnchor.relative) + topAnchor.absolute;
            if (bottomAnchor.target == null)
            {
                bottom = top - _height;
            }
        }

        width = Mathf.RoundToInt(right - left);
        height = Mathf.RoundToInt(top - bottom);
        transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
    }
}
