/// <summary>
/// Names the four card suits: HEART 0, SPADE 1, DIAMOND 2, CLOVER 3.
/// </summary>
public enum CARD_KIND
{
    HEART   = 0,
    SPADE   ,
    DIAMOND ,
    CLOVER  ,
}
