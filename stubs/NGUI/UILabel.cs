// Stand-in for the NGUI toolkit: UILabel (a text widget) and UIFont (a bitmap font asset).
using UnityEngine;

/// <summary>
/// A text widget: holds its text and the bitmap font it is drawn with.
/// </summary>
public class UILabel : UIWidget
{
    [SerializeField] private string _text = "";
    [SerializeField] private UIFont _bitmapFont;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }

    public UIFont bitmapFont
    {
        get { return _bitmapFont; }
        set { _bitmapFont = value; }
    }
}

/// <summary>
/// A bitmap font. The game tells fonts apart by their name (the object's name).
/// </summary>
public class UIFont : MonoBehaviour
{
}
