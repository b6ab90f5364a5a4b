// Stand-in for the NGUI toolkit: UICamera, which turns the pointer into OnPress, OnDrag and OnClick messages on the collider under it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a camera's object. Each frame one UICamera (the one whose camera has the highest depth) reads the pointer
/// (Input.mousePosition and mouse button 0) and finds the object under it: for every UICamera, highest camera depth
/// first, a ray through its camera hits the colliders on layers in camera.cullingMask and eventReceiverMask; among
/// the hits the one drawn on top wins (higher panel depth, then higher widget depth, then the nearer). A collider
/// whose own widget is disabled, fully transparent or in a disabled panel, or that lies outside a clipping panel's
/// region, is not hit. Messages, sent with SendMessage to the object (DontRequireReceiver):
/// on press OnPress(true); while held and moved past mouseDragThreshold pixels OnDrag(Vector2 delta in pixels, the
/// first one carrying the whole move so far); on release OnPress(false) to the pressed object, then OnClick() when
/// the release is over that same object and the pointer moved less than mouseClickThreshold pixels in all.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The state of the pointer.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public Camera pressedCam;
        public bool dragStarted;
        public bool clickable;
    }

    public LayerMask eventReceiverMask = -1;
    public float mouseDragThreshold = 4.0f;
    public float mouseClickThreshold = 10.0f;

    /// <summary>The pointer while its messages are sent, else null.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>The camera through which the current touch found its object.</summary>
    public static Camera currentCamera;

    private static readonly List<UICamera> _list = new List<UICamera>();
    private static readonly MouseOrTouch _mouse = new MouseOrTouch();

    private Camera _camera;

    private Camera CachedCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }
            return _camera;
        }
    }

    protected virtual void OnEnable()
    {
        if (!_list.Contains(this))
        {
            _list.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        _list.Remove(this);
    }

    protected virtual void Update()
    {
        List<UICamera> cameras = ActiveCameras();
        if (cameras.Count == 0 || cameras[0] != this)
        {
            return;
        }
        ProcessPointer(cameras);
    }

    /// <summary>The live, enabled UICameras, highest camera depth first.</summary>
    private static List<UICamera> ActiveCameras()
    {
        _list.RemoveAll(c => c == null);
        List<UICamera> result = new List<UICamera>();
        for (int i = 0; i < _list.Count; i++)
        {
            UICamera c = _list[i];
            if (c.enabled && c.gameObject.activeInHierarchy && c.CachedCamera != null && c.CachedCamera.enabled)
            {
                result.Add(c);
            }
        }
        // A stable sort keeps cameras of the same depth in the order they were enabled.
        List<UICamera> sorted = new List<UICamera>();
        for (int i = 0; i < result.Count; i++)
        {
            int at = sorted.Count;
            while (at > 0 && sorted[at - 1].CachedCamera.depth < result[i].CachedCamera.depth)
            {
                at--;
            }
            sorted.Insert(at, result[i]);
        }
        return sorted;
    }

    private void ProcessPointer(List<UICamera> cameras)
    {
        Vector3 mp = Input.mousePosition;
        Vector2 pos = new Vector2(mp.x, mp.y);
        bool down = Input.GetMouseButtonDown(0);
        bool held = Input.GetMouseButton(0);
        bool up = Input.GetMouseButtonUp(0);

        _mouse.lastPos = _mouse.pos;
        _mouse.pos = pos;
        Vector2 frameDelta = pos - _mouse.lastPos;
        Camera hitCam;
        GameObject hovered = Raycast(cameras, pos, out hitCam);
        _mouse.current = hovered;

        if (down)
        {
            if (_mouse.pressed != null)
            {
                Release();
            }
            _mouse.pressed = hovered;
            _mouse.pressedCam = hitCam;
            _mouse.delta = Vector2.zero;
            _mouse.totalDelta = Vector2.zero;
            _mouse.dragStarted = false;
            _mouse.clickable = true;
            if (_mouse.pressed != null)
            {
                Notify(_mouse.pressed, "OnPress", true);
            }
        }
        else if (_mouse.pressed != null && (held || up) && frameDelta.sqrMagnitude > 0.0f)
        {
            _mouse.totalDelta += frameDelta;
            _mouse.delta = frameDelta;
            if (_mouse.totalDelta.magnitude > mouseClickThreshold)
            {
                _mouse.clickable = false;
            }
            if (!_mouse.dragStarted && _mouse.totalDelta.magnitude > mouseDragThreshold)
            {
                _mouse.dragStarted = true;
                _mouse.delta = _mouse.totalDelta;
            }
            if (_mouse.dragStarted)
            {
                Notify(_mouse.pressed, "OnDrag", _mouse.delta);
            }
        }

        if (up)
        {
            Release();
        }
    }

    private static void Release()
    {
        GameObject pressed = _mouse.pressed;
        _mouse.pressed = null;
        if (pressed == null)
        {
            return;
        }
        GameObject released = _mouse.current;
        bool click = _mouse.clickable && released == pressed;
        Notify(pressed, "OnPress", false);
        if (click)
        {
            Notify(pressed, "OnClick", null);
        }
        _mouse.dragStarted = false;
        _mouse.delta = Vector2.zero;
    }

    private static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        currentTouch = _mouse;
        if (_mouse.pressedCam != null)
        {
            currentCamera = _mouse.pressedCam;
        }
        go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        currentTouch = null;
    }

    /// <summary>The object drawn on top under a screen point, through the given cameras in order.</summary>
    private static GameObject Raycast(List<UICamera> cameras, Vector2 pos, out Camera hitCam)
    {
        hitCam = null;
        for (int i = 0; i < cameras.Count; i++)
        {
            UICamera uic = cameras[i];
            Camera cam = uic.CachedCamera;
            Ray ray = cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0.0f));
            int mask = cam.cullingMask & uic.eventReceiverMask.value;
            RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, mask);

            GameObject best = null;
            int bestPanelDepth = 0;
            int bestWidgetDepth = 0;
            float bestDistance = 0.0f;
            for (int h = 0; h < hits.Length; h++)
            {
                RaycastHit hit = hits[h];
                if (hit.collider == null)
                {
                    continue;
                }
                GameObject go = hit.collider.gameObject;
                int panelDepth;
                int widgetDepth;
                if (!GetRaycastDepth(go, hit.point, out panelDepth, out widgetDepth))
                {
                    continue;
                }
                bool better = best == null
                    || panelDepth > bestPanelDepth
                    || (panelDepth == bestPanelDepth && widgetDepth > bestWidgetDepth)
                    || (panelDepth == bestPanelDepth && widgetDepth == bestWidgetDepth && hit.distance < bestDistance);
                if (better)
                {
                    best = go;
                    bestPanelDepth = panelDepth;
                    bestWidgetDepth = widgetDepth;
                    bestDistance = hit.distance;
                }
            }
            if (best != null)
            {
                hitCam = cam;
                return best;
            }
        }
        return null;
    }

    /// <summary>
    /// How high a hit collider is drawn: the depth of its panel and of the widget on its object (else the highest
    /// depth of the widgets below it, else 0). False when the collider cannot take the touch.
    /// </summary>
    private static bool GetRaycastDepth(GameObject go, Vector3 point, out int panelDepth, out int widgetDepth)
    {
        panelDepth = 0;
        widgetDepth = 0;

        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            if (!widget.enabled || widget.finalAlpha < 0.001f)
            {
                return false;
            }
            widgetDepth = widget.depth;
        }
        else
        {
            UIWidget[] children = go.GetComponentsInChildren<UIWidget>();
            bool found = false;
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i].enabled && (!found || children[i].depth > widgetDepth))
                {
                    widgetDepth = children[i].depth;
                    found = true;
                }
            }
        }

        UIPanel nearest = NGUITools.FindInParents<UIPanel>(go);
        if (nearest != null)
        {
            if (!nearest.enabled)
            {
                return false;
            }
            panelDepth = nearest.depth;
        }

        Transform trans = go.transform;
        while (trans != null)
        {
            UIPanel p = trans.GetComponent<UIPanel>();
            if (p != null && !p.IsInsideClip(point))
            {
                return false;
            }
            trans = trans.parent;
        }
        return true;
    }
}
