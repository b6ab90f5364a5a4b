using System;

/// <summary>
/// One queued message popup: its texts, which buttons show (BUTTON_KIND flags) and the action
/// each button runs.
/// </summary>
public struct MESSAGE_POPUP_INFO
{
    public string _title;
    public string _msg;
    public BUTTON_KIND _kind;
    public Action<bool> _yesAction;
    public Action<bool> _noAction;
    public Action<bool> _okAction;

    public MESSAGE_POPUP_INFO(string title, string msg, BUTTON_KIND kind, Action<bool> yesAction, Action<bool> noAction, Action<bool> okAction)
    {
        _title = title;
        _msg = msg;
        _kind = kind;
        _yesAction = yesAction;
        _noAction = noAction;
        _okAction = okAction;
    }
}
