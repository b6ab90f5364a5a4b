// Stand-in for the NGUI toolkit: SpringPanel, which eases a panel (a scroll view) towards a target position over frames.
using UnityEngine;

/// <summary>
/// Moves the panel's local position towards target with a spring of the given strength (unscaled time), moving the
/// clip offset the other way as scrolling does, and calls onFinished once it arrives.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10.0f;
    public OnFinished onFinished;

    /// <summary>Starts (or redirects) the spring on go; onFinished is cleared, so callers set it after.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    protected virtual void Update()
    {
        Transform trans = transform;
        Vector3 before = trans.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
        bool arrived = (after - target).sqrMagnitude < 0.01f;
        if (arrived)
        {
            after = target;
        }
        Vector3 offset = after - before;

        UIScrollView scrollView = GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.MoveRelative(offset);
        }
        else
        {
            trans.localPosition = after;
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                Vector2 co = panel.clipOffset;
                panel.clipOffset = new Vector2(co.x - offset.x, co.y - offset.y);
            }
        }

        if (arrived)
        {
            // Disabled before the callback, so a callback that begins a new spring keeps it running.
            enabled = false;
            OnFinished callback = onFinished;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
