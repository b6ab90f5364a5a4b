// Stand-in for the NGUI toolkit: UITweener, the base of the tweens, and the tweens the game uses (TweenAlpha, TweenScale).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween runs while it is enabled: after delay seconds its factor goes from 0 to 1 over duration seconds, eased by
/// method, and each frame the subclass applies the value for the eased
/// factor. Style Once stops at the end, disables the tween and runs onFinished; Loop starts over; PingPong turns
/// round. Time is unscaled when ignoreTimeScale is set.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1.0f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool _started;
    private float _delayLeft;
    private float _factor;
    private int _sign = 1;

    private float AmountPerDelta
    {
        get { return duration > 0.0f ? _sign / duration : _sign * 1000.0f; }
    }

    protected virtual void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_started)
        {
            _started = true;
            _delayLeft = delay;
        }
        if (_delayLeft > 0.0f)
        {
            _delayLeft -= dt;
            if (_delayLeft > 0.0f)
            {
                return;
            }
            dt = -_delayLeft;
            _delayLeft = 0.0f;
        }

        _factor += AmountPerDelta * dt;

        if (style == Style.Loop)
        {
            if (_factor > 1.0f || _factor < 0.0f)
            {
                _factor -= Mathf.Floor(_factor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (_factor > 1.0f)
            {
                _factor = 1.0f - (_factor - Mathf.Floor(_factor));
                _sign = -_sign;
            }
            else if (_factor < 0.0f)
            {
                _factor = -_factor;
                _factor -= Mathf.Floor(_factor);
                _sign = -_sign;
            }
        }

        if (style == Style.Once && (duration <= 0.0f || _factor > 1.0f || _factor < 0.0f))
        {
            _factor = Mathf.Clamp01(_factor);
            Sample(_factor, true);
            // Disabled before the callbacks, so a callback that plays the tween again keeps it running.
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(_factor, false);
    }

    /// <summary>Applies the value for an un-eased factor.</summary>
    private void Sample(float factor, bool isFinished)
    {
        OnUpdate(Ease(Mathf.Clamp01(factor)), isFinished);
    }

    private float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn:
                return 1.0f - Mathf.Sin(0.5f * Mathf.PI * (1.0f - f));
            case Method.EaseOut:
                return Mathf.Sin(0.5f * Mathf.PI * f);
            case Method.EaseInOut:
                return f - Mathf.Sin(2.0f * Mathf.PI * f) / (2.0f * Mathf.PI);
            case Method.BounceIn:
                return 1.0f - Bounce(1.0f - f);
            case Method.BounceOut:
                return Bounce(f);
            default:
                return f;
        }
    }

    /// <summary>A ball dropped at 0 that lands at 1 and bounces three times with less height each time.</summary>
    private static float Bounce(float f)
    {
        const float k = 7.5625f;
        if (f < 1.0f / 2.75f)
        {
            return k * f * f;
        }
        if (f < 2.0f / 2.75f)
        {
            f -= 1.5f / 2.75f;
            return k * f * f + 0.75f;
        }
        if (f < 2.5f / 2.75f)
        {
            f -= 2.25f / 2.75f;
            return k * f * f + 0.9375f;
        }
        f -= 2.625f / 2.75f;
        return k * f * f + 0.984375f;
    }

    /// <summary>Runs the tween forwards from where it stands.</summary>
    public void PlayForward()
    {
        _sign = 1;
        enabled = true;
    }

    /// <summary>Goes back to the start of the current direction (with its delay) and applies that value.</summary>
    public void ResetToBeginning()
    {
        _started = false;
        _factor = _sign < 0 ? 1.0f : 0.0f;
        Sample(_factor, false);
    }

    /// <summary>Applies the value for an eased factor (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);
}

/// <summary>
/// Tweens the alpha of the widget or panel on its object (or, failing that, the first one below it).
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1.0f;
    public float to = 1.0f;

    private UIRect _rect;

    private UIRect Target
    {
        get
        {
            if (_rect == null)
            {
                _rect = GetComponent<UIRect>();
                if (_rect == null)
                {
                    _rect = GetComponentInChildren<UIRect>();
                }
            }
            return _rect;
        }
    }

    public float value
    {
        get { return Target != null ? Target.alpha : 1.0f; }
        set
        {
            if (Target != null)
            {
                Target.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1.0f - factor) + to * factor;
    }
}

/// <summary>
/// Tweens the local scale of its object.
/// </summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1.0f - factor) + to * factor;
    }
}
