/// <summary>
/// Three languages, KOR 0, ENG 1 and JPN 2, used to pick text and assets.
/// </summary>
public enum LANGUAGE
{
    KOR = 0,
    ENG,
    JPN,
}
