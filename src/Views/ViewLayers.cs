/// <summary>
/// The layer numbers and tags the views give their objects, as a project's tag and layer settings would hold them.
/// Cameras cull by these layers (1 &lt;&lt; layer), UICamera and StageManager raycast by them, and CCard tells its drop
/// targets apart by the tags.
/// </summary>
public static class ViewLayers
{
    /// <summary>The engine's default layer: objects nothing draws or touches (managers, scene roots).</summary>
    public const int Default = 0;

    /// <summary>The engine's built-in "UI" layer: NGUI widgets and buttons (LayerManager._uiLayer).</summary>
    public const int UI = 5;

    /// <summary>Cards, their drop bases and the waste/stock spots: drawn and touched through the UI camera.</summary>
    public const int Card = 8;

    /// <summary>Particle effects (GODSRAY, TOUCHBOOM, structure effects): drawn by the main and particle cameras.</summary>
    public const int Particle = 9;

    /// <summary>Tag of the card prefab's root (CCard.OnTriggerEnter).</summary>
    public const string CardTag = "Card";

    /// <summary>Tag of the four foundation bases.</summary>
    public const string UpBaseTag = "UpBase";

    /// <summary>Tag of the seven column bases.</summary>
    public const string BotBaseTag = "BotBase";

    public static int Mask(params int[] layers)
    {
        int mask = 0;
        for (int i = 0; i < layers.Length; i++)
        {
            mask |= 1 << layers[i];
        }
        return mask;
    }
}
