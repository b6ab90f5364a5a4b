/// <summary>
/// Lists four event keys, AGE_1 to AGE_3 and ADS_POINT, numbered 0 to 3.
/// </summary>
public enum ADJUST_EVENT
{
    AGE_1,
    AGE_2,
    AGE_3,
    ADS_POINT,
}
