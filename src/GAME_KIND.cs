/// <summary>
/// Two game kinds: ONE is 0 and THREE is 1.
/// </summary>
public enum GAME_KIND
{
    ONE = 0,
    THREE,
}
