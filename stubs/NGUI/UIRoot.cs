// Stand-in for the NGUI toolkit: UIRoot, the top of a UI hierarchy, holding its scaling settings.
using UnityEngine;

/// <summary>
/// The root of a UI. Only the scaling settings are held; the root's transform is left as the view sets it
/// (scale 2 / 1280 with the UI camera's orthographicSize 1, so one of its local units is one pixel of the screen).
/// </summary>
public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public bool fitWidth;
    public bool fitHeight = true;
}
