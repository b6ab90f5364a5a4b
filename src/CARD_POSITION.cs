/// <summary>
/// Where a card sits: TOP is 0, BOTTOM 1 and RESULT 2.
/// </summary>
public enum CARD_POSITION
{
    TOP = 0,
    BOTTOM,
    RESULT,
}
