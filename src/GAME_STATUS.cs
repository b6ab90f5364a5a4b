/// <summary>
/// Ten game states, from PREPLAY at 0 through MESSAGE at 9.
/// </summary>
public enum GAME_STATUS
{
    PREPLAY = 0,
    PLAY,
    PAUSE,
    RESULT,
    END,
    LOBBY,
    SHOP,
    REVIEW,
    POPUP,
    MESSAGE,
}
