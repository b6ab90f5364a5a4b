/// <summary>
/// Lines ONE to SEVEN are 0 to 6. NONE is 100, outside that range.
/// </summary>
public enum CARD_LINE
{
    ONE     = 0,
    TWO     = 1,
    THREE   = 2,
    FOUR    = 3,
    FIVE    = 4,
    SIX     = 5,
    SEVEN   = 6,
    NONE    = 100,
}
