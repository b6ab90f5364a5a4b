/// <summary>
/// YES, NO and OK are single bits so buttons can be combined, e.g. YES | NO = 3; the rest are such pairs.
/// </summary>
public enum BUTTON_KIND
{
    YES         = 0x01,
    NO          = 0x02,
    OK          = 0x04,
    YESNO       = YES | NO,
    DOUBLE      = YES | NO,
    MINUS       = YES | NO,
    OKCANCLE    = OK | NO,
}
