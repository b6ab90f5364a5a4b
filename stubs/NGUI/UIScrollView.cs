// Stand-in for the NGUI toolkit: UIScrollView (a clipped panel whose content is dragged) and UIDragScrollView (forwards touches on an item to it).
using UnityEngine;

/// <summary>
/// Scrolls the content under a clipping UIPanel on the same object. Moving the content moves this object's local
/// position and the panel's clip offset the other way. Drags arrive through Press/Drag (sent by UIDragScrollView
/// on the touched colliders); on release the view centres on a child (centerOnChild, which takes the speed of the
/// drag into account, so a quick swipe goes on to the next child) or springs back inside bounds.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public OnDragNotification onDragStarted;
    public UICenterOnChild centerOnChild;

    private UIPanel _panel;
    private bool _pressed;
    private bool _dragStarted;
    private bool _movedRecently;
    private Vector3 _momentum;

    public UIPanel panel
    {
        get
        {
            if (_panel == null)
            {
                _panel = GetComponent<UIPanel>();
                if (_panel == null)
                {
                    _panel = gameObject.AddComponent<UIPanel>();
                }
            }
            return _panel;
        }
    }

    /// <summary>How fast the content was moving (local units a second) when the drag last moved; 0 once it is held still.</summary>
    internal Vector3 CurrentMomentum
    {
        get { return _momentum; }
    }

    protected virtual void Update()
    {
        if (!_pressed)
        {
            return;
        }
        // A touch held still lets the speed die away, so a slow drag that stops before the release does not fling.
        if (!_movedRecently)
        {
            _momentum *= Mathf.Exp(-10.0f * Time.unscaledDeltaTime);
        }
        _movedRecently = false;
    }

    /// <summary>Moves the content by a local offset: the object moves, the clip offset moves back.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
    }

    /// <summary>
    /// Brings the content back inside the clip region (content smaller than the region lines up with its left or top
    /// edge): at once, or with a spring. Returns whether anything had to move.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Vector3 min;
        Vector3 max;
        if (!GetContentBounds(out min, out max))
        {
            return false;
        }
        Vector4 clip = panel.finalClipRegion;
        float clipLeft = clip.x - clip.z * 0.5f;
        float clipRight = clip.x + clip.z * 0.5f;
        float clipBottom = clip.y - clip.w * 0.5f;
        float clipTop = clip.y + clip.w * 0.5f;

        Vector3 offset = Vector3.zero;
        if (movement != Movement.Vertical)
        {
            if (max.x - min.x <= clip.z)
            {
                offset.x = clipLeft - min.x;
            }
            else if (min.x > clipLeft)
            {
                offset.x = clipLeft - min.x;
            }
            else if (max.x < clipRight)
            {
                offset.x = clipRight - max.x;
            }
        }
        if (movement != Movement.Horizontal)
        {
            if (max.y - min.y <= clip.w)
            {
                offset.y = clipTop - max.y;
            }
            else if (max.y < clipTop)
            {
                offset.y = clipTop - max.y;
            }
            else if (min.y > clipBottom)
            {
                offset.y = clipBottom - min.y;
            }
        }
        if (offset.sqrMagnitude < 0.01f)
        {
            return false;
        }
        if (instant)
        {
            StopSpring();
            MoveRelative(offset);
        }
        else
        {
            SpringPanel.Begin(gameObject, transform.localPosition + offset, 13.0f);
        }
        return true;
    }

    /// <summary>A touch on the content went down (true) or up (false).</summary>
    public void Press(bool pressed)
    {
        if (pressed)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            _pressed = true;
            _dragStarted = false;
            _momentum = Vector3.zero;
            return;
        }

        bool wasDragging = _pressed && _dragStarted;
        _pressed = false;
        _dragStarted = false;
        if (!wasDragging)
        {
            return;
        }
        if (centerOnChild != null && centerOnChild.enabled)
        {
            centerOnChild.Recenter();
        }
        else if (restrictWithinPanel)
        {
            RestrictWithinBounds(false);
        }
    }

    /// <summary>The pressed touch moved: the content follows it along the allowed axes.</summary>
    public void Drag()
    {
        if (!_pressed || !enabled || !gameObject.activeInHierarchy)
        {
            return;
        }
        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        Camera cam = UICamera.currentCamera;
        if (touch == null || cam == null)
        {
            return;
        }
        if (!_dragStarted)
        {
            _dragStarted = true;
            StopSpring();
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }

        Vector2 pos = touch.pos;
        Vector2 prev = touch.pos - touch.delta;
        Vector3 a = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.0f));
        Vector3 b = cam.ScreenToWorldPoint(new Vector3(prev.x, prev.y, 0.0f));
        Transform parent = transform.parent;
        if (parent != null)
        {
            a = parent.InverseTransformPoint(a);
            b = parent.InverseTransformPoint(b);
        }
        Vector3 offset = a - b;
        offset.z = 0.0f;
        if (movement == Movement.Horizontal)
        {
            offset.y = 0.0f;
        }
        else if (movement == Movement.Vertical)
        {
            offset.x = 0.0f;
        }
        if (offset.sqrMagnitude > 0.0f)
        {
            MoveRelative(offset);
            float dt = Time.unscaledDeltaTime;
            if (dt > 0.0f)
            {
                _momentum = Vector3.Lerp(_momentum, offset / dt, 0.5f);
            }
            _movedRecently = true;
        }
    }

    private void StopSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }
    }

    /// <summary>The rectangle of the active, enabled widgets below this object, in the panel's local space.</summary>
    private bool GetContentBounds(out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, 0.0f);
        max = new Vector3(float.MinValue, float.MinValue, 0.0f);
        bool found = false;
        Transform trans = transform;
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
        {
            UIWidget w = widgets[i];
            if (!w.enabled || !w.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3[] corners = w.worldCorners;
            for (int c = 0; c < corners.Length; c++)
            {
                Vector3 p = trans.InverseTransformPoint(corners[c]);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            found = true;
        }
        return found;
    }
}

/// <summary>
/// Put on a collider inside a scroll view (next to a button, if any): its touches drag the scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private UIScrollView Find()
    {
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
        return scrollView;
    }

    private void OnPress(bool pressed)
    {
        UIScrollView sv = Find();
        if (sv == null)
        {
            return;
        }
        // A release always goes through, so the scroll view is never left pressed.
        if (pressed && (!enabled || !gameObject.activeInHierarchy))
        {
            return;
        }
        sv.Press(pressed);
    }

    private void OnDrag(Vector2 delta)
    {
        UIScrollView sv = Find();
        if (sv != null && enabled && gameObject.activeInHierarchy)
        {
            sv.Drag();
        }
    }
}
