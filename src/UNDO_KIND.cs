/// <summary>
/// Six undo kinds, numbered 0 to 5 by default.
/// </summary>
public enum UNDO_KIND
{
    APPEARTOBASE,
    BASETOAPPEAR,
    TOP,
    RESULT,
    BOTTOM,
    CARD,
}
