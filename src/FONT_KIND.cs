/// <summary>
/// Indexes three fonts, numbered 0 to 2.
/// </summary>
public enum FONT_KIND
{
    MALGUN = 0,
    MALGUNBD,
    MEIRYO,
}
