/// <summary>
/// Purchase kinds stored as int, with NONE = -1 below NOADS at 0 and SPECIAL at 8.
/// </summary>
public enum PURCHASE_KIND : int
{
    NONE = -1,
    NOADS = 0,
    ONECARD,
    HINT5,
    HINT25,
    UNDO5,
    UNDO25,
    SHUFFLE5,
    SHUFFLE25,
    SPECIAL,
}
