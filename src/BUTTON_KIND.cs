/// <summary>
/// Each value is a single bit so buttons can be combined, e.g. YES | NO = 3.
/// </summary>
public enum BUTTON_KIND
{
    YES         = 0x01,
    NO          = 0x02,
    OK          = 0x04,
}
