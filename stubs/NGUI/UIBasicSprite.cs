// Stand-in for the NGUI toolkit: UIBasicSprite and its kinds, UISprite (a sprite of an atlas) and UITexture (a whole texture).
using UnityEngine;

/// <summary>
/// A sprite widget: how it is drawn (type) and, for a Filled sprite, how much of it shows (fillAmount).
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Filled,
    }

    public enum FillDirection
    {
        Horizontal,
        Radial360,
    }

    [SerializeField] private Type _type = Type.Simple;
    [SerializeField] private FillDirection _fillDirection = FillDirection.Radial360;
    [SerializeField] private float _fillAmount = 1.0f;

    public Type type
    {
        get { return _type; }
        set { _type = value; }
    }

    public FillDirection fillDirection
    {
        get { return _fillDirection; }
        set { _fillDirection = value; }
    }

    /// <summary>The shown share of a Filled sprite, 0..1.</summary>
    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// A sprite named spriteName in an atlas.
/// </summary>
public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas _atlas;
    [SerializeField] private string _spriteName;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value; }
    }
}

/// <summary>
/// A widget that draws a whole texture with a material.
/// </summary>
public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture _mainTexture;
    [SerializeField] private Material _material;

    public Texture mainTexture
    {
        get { return _mainTexture; }
        set { _mainTexture = value; }
    }

    public Material material
    {
        get { return _material; }
        set { _material = value; }
    }

    /// <summary>Whole pixels, and the texture's own size when it has one.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (_mainTexture != null)
        {
            width = _mainTexture.width;
            height = _mainTexture.height;
        }
    }
}
