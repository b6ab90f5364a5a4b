/// <summary>
/// Indexes background music clips for three ages, numbered 0 to 2.
/// </summary>
public enum BGMCLIP
{
    STONEAGE        = 0,
    MIDDLEAGE       ,
    INDUSTRIALAGE   ,
}
