/// <summary>
/// Side of a card position: LEFT is 0 and RIGHT is 1.
/// </summary>
public enum CARD_POS
{
    LEFT    = 0,
    RIGHT   = 1,
}
