/// <summary>
/// Names twenty-one pools, FEEDBACK 0 through SHIPSMOKE 20; suit order differs from CARD_KIND, so
/// the numbers do not match.
/// </summary>
public enum POOL_NAME
{
    FEEDBACK = 0,
    SPADE,
    DIAMOND,
    CLOVER,
    HEART,
    SPADEHINT,
    DIAMONDHINT,
    CLOVERHINT,
    HEARTHINT,
    BUILDING,
    FLYINGPOINT,
    GODSRAY,
    TOUCHBOOM,
    FIRE,
    CAVEFIRE,
    LIGHTBUG,
    SHUFFLECARD,
    CARD,
    CHURCHLIGHT,
    FACTORYSMOKE,
    SHIPSMOKE,
}
