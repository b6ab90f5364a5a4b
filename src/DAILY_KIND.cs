/// <summary>
/// Lists four daily kinds: hint, undo, hint and undo together, and shuffle.
/// </summary>
public enum DAILY_KIND
{
    HINT,
    UNDO,
    HINT_UNDO,
    SHUFFLE,
}
