/// <summary>
/// Values start at APPEAR = 100 and count up by one, so BOT_1 is 101 and APPEARBASE is 112.
/// </summary>
public enum INDEX_KIND
{
    APPEAR =     100,
    BOT_1,
    BOT_2,
    BOT_3,
    BOT_4,
    BOT_5,
    BOT_6,
    BOT_7,
    RESULT_1,
    RESULT_2,
    RESULT_3,
    RESULT_4,
    APPEARBASE,
}
