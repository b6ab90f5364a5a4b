/// <summary>
/// Outcome of a game: none 0, clear 1, fail 2, user quit 3.
/// </summary>
public enum GAME_RESULT_STATUS
{
    NONE = 0,
    CLEAR,
    FAIL,
    USER_QUIT,
}
