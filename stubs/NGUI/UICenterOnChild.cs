// Stand-in for the NGUI toolkit: UICenterOnChild, which centres a scroll view on the child of its object nearest to the view's centre.
using UnityEngine;

/// <summary>
/// Sits on the object that holds the items (a grid) inside a UIScrollView. Recenter picks the active child nearest to
/// the centre of the panel's clip region (along the scroll axis), looking ahead by the distance the content would
/// still travel in 0.15 s at the speed it was dragged with, and CenterOn springs the panel so that child is in
/// the centre; onCenter is told the centred object at once and onFinished when the spring arrives. The scroll view
/// calls Recenter when a drag is released.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8.0f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    private const float _lookAheadSeconds = 0.15f;

    private UIScrollView _scrollView;
    private GameObject _centeredObject;

    protected virtual void OnEnable()
    {
        UIScrollView sv = FindScrollView();
        if (sv != null)
        {
            sv.centerOnChild = this;
        }
    }

    protected virtual void OnDisable()
    {
        if (_scrollView != null && _scrollView.centerOnChild == this)
        {
            _scrollView.centerOnChild = null;
        }
    }

    private UIScrollView FindScrollView()
    {
        if (_scrollView == null)
        {
            _scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
        return _scrollView;
    }

    /// <summary>Centres on the active child nearest to the centre of the view.</summary>
    public void Recenter()
    {
        UIScrollView sv = FindScrollView();
        if (sv == null)
        {
            return;
        }
        UIPanel panel = sv.panel;
        Transform panelTrans = panel.cachedTransform;
        Vector4 clip = panel.finalClipRegion;
        Vector3 centre = new Vector3(clip.x, clip.y, 0.0f) - sv.CurrentMomentum * _lookAheadSeconds;

        Transform closest = null;
        float best = float.MaxValue;
        Transform trans = transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 d = panelTrans.InverseTransformPoint(child.position) - centre;
            float dist;
            if (sv.movement == UIScrollView.Movement.Horizontal)
            {
                dist = Mathf.Abs(d.x);
            }
            else if (sv.movement == UIScrollView.Movement.Vertical)
            {
                dist = Mathf.Abs(d.y);
            }
            else
            {
                dist = d.x * d.x + d.y * d.y;
            }
            if (dist < best)
            {
                best = dist;
                closest = child;
            }
        }
        CenterOn(closest);
    }

    /// <summary>Springs the view so the target is in its centre, and reports the target through onCenter.</summary>
    public void CenterOn(Transform target)
    {
        UIScrollView sv = FindScrollView();
        if (sv == null)
        {
            return;
        }
        _centeredObject = target != null ? target.gameObject : null;
        if (target != null)
        {
            UIPanel panel = sv.panel;
            Transform panelTrans = panel.cachedTransform;
            Vector4 clip = panel.finalClipRegion;
            Vector3 offset = panelTrans.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0.0f);
            if (sv.movement == UIScrollView.Movement.Horizontal)
            {
                offset.y = 0.0f;
            }
            else if (sv.movement == UIScrollView.Movement.Vertical)
            {
                offset.x = 0.0f;
            }
            offset.z = 0.0f;
            SpringPanel sp = SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - offset, springStrength);
            sp.onFinished = onFinished;
        }
        if (onCenter != null)
        {
            onCenter(_centeredObject);
        }
    }
}
