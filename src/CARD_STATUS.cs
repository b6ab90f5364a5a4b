/// <summary>
/// Whether a card shows its back (0) or its front (1).
/// </summary>
public enum CARD_STATUS
{
    BACK = 0,
    FRONT,
}
