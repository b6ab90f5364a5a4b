/*
 * Sends gameplay events to the Adjust SDK by looking up each ADJUST_EVENT's integer value in a
 * fixed token table. Revenue is attached only when it is positive. The component holds no other
 * state.
 */
using com.adjust.sdk;
using UnityEngine;

public class AdjustManager : SingletonMonoBehaviour<AdjustManager>
{
    /// <summary>
    /// Order must match ADJUST_EVENT, because SendEvent indexes this array by the enum's integer
    /// value.
    /// </summary>
    private string[] _tokens = new string[]
    {
        "ADJUST_EVENT_TOKEN_0",//턴진행
        "ADJUST_EVENT_TOKEN_1",//스턴공격
        "ADJUST_EVENT_TOKEN_2",//빙결
        "ADJUST_EVENT_TOKEN_3",//주사위 한판 성공
    };

    protected override void Awake()
    {
        base.Awake();
    }

    public void SendEvent(ADJUST_EVENT _event, double revenue = 0, string currencyCode = null)
    {
        string eventToken = _tokens[(int)_event];
        AdjustEvent _adjustEvent = new AdjustEvent(eventToken);
        if (revenue > 0)
        {
            _adjustEvent.setRevenue(revenue, currencyCode);
        }
        Adjust.trackEvent(_adjustEvent);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
