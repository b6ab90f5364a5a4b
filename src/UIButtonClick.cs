/*
 * Turns the OnClick and OnPress messages that NGUI sends to this trigger collider into a
 * SendMessage call on a target object. The target comes from a reference or a lookup by name, with
 * an optional sound and a press-scale animation. The CLICK kind fires on click, REALSE on release
 * and PRESS on press-down; every path first checks GameManager.CAN_CLICK and then the button's own
 * _isActive flag. A press starts AniDown, which eases the scale toward 0.8 (1.2 when inverted) and
 * holds it while the press lasts, then chains into AniUp, which eases back to 1. _scaleAni holds
 * whichever of these coroutines is running so a new press can stop it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIButtonClick : MonoBehaviour
{
    public enum CLICK_KIND
    {
        CLICK = 0,
        REALSE,
        PRESS,
    }

    /// <summary>
    /// Static, so every button shares these scales; AniUp and OnApplicationFocus end at _upScale,
    /// while OnEnable restores the scale captured in Awake.
    /// </summary>
    private static Vector3 _upScale = new Vector3(1.0f, 1.0f, 1.0f);
    private static Vector3 _downScale = new Vector3(0.8f, 0.8f, 1.0f);
    private static Vector3 _bigScale = new Vector3(1.2f, 1.2f, 1.2f);

    public bool _isMute;
    public bool _isScaleAni;
    public bool _isInverter;

    /// <summary>
    /// Set at the top of every OnPress, before the guards, so AniDown still sees the release while
    /// clicks are blocked.
    /// </summary>
    private bool _isPress;
    /// <summary>
    /// Changed only through SetActive; it blocks click and press handling without touching the
    /// GameObject's active state.
    /// </summary>
    private bool _isActive = true;
    private Transform _transform;
    private Vector3 _originalScale;
    private Vector3 _startScale;

    /// <summary>
    /// Progress per second for both animations: at 7, fs passes 1 after about 1/7 s, roughly 0.14
    /// s.
    /// </summary>
    private float _speed = 7.0f;

    private IEnumerator _scaleAni;

    public AUDIOCLIP _clip;
    public GameObject _target;
    /// <summary>
    /// Method name invoked on _target by SendMessage, with _param as its single string argument.
    /// </summary>
    public string _functionName;
    /// <summary>
    /// Used with GameObject.Find whenever _target is unset; Find only returns active objects.
    /// </summary>
    public string _targetName;
    public string _param;
    public CLICK_KIND _kind;
	// Use this for initialization
	void Awake ()
    {
        // Forced to a trigger at runtime, whatever the inspector setting.
        gameObject.GetComponent<BoxCollider>().isTrigger = true;

        _transform = transform;
        // Captured once; OnEnable puts it back each time the button is enabled, undoing a scale
        // left by an animation cut off when the object was disabled.
        _originalScale = _transform.localScale;
	}

    void Start()
    {
        if(_target == null)
        {
            _target = GameObject.Find(_targetName);
        }
    }

    void OnEnable()
    {
        _transform.localScale = _originalScale;
    }

    private IEnumerator AniDown()
    {
        float fs = 0.0f;
        _startScale = _transform.localScale;
        // Keeps looping past fs = 1 while the button stays pressed, so the shrunk or enlarged
        // scale holds until release.
        while (fs < 1.0f || _isPress)
        {
            fs  += Time.deltaTime * _speed;
            // Eases from the scale at press time toward the press target as fs grows; _isInverter
            // picks 1.2 instead of 0.8.
            _transform.localScale = NGUIMath.SpringLerp(_startScale, (_isInverter) ? _bigScale : _downScale, 5.0f, fs);
            yield return null;
        }
        // Chains directly into the return animation and stores it so a new press can stop it.
        _scaleAni = AniUp();
        StartCoroutine(_scaleAni);
    }

    private IEnumerator AniUp()
    {
        float fs = 0.0f;
        _startScale = _transform.localScale;
        while (fs < 1.0f)
        {
            fs += Time.deltaTime * _speed;
            _transform.localScale = NGUIMath.SpringLerp(_startScale, _upScale, 5.0f, fs);
            yield return null;
        }
        // Snaps to exactly _upScale after the loop, and clearing _scaleAni marks that no animation
        // is running.
        _transform.localScale = _upScale;
        _scaleAni = null;
    }

    void OnApplicationFocus(bool value)
    {
        // On regaining focus, forces the rest scale if the button was left shrunk or enlarged.
        if(value == true && _transform.localScale != _upScale)
        {
            _transform.localScale = _upScale;
        }
    }

    public void SetActive(bool value)
    {
        _isActive = value;
    }

    void OnClick()
    {
        // The global gate comes first, then the button's own flag; either one blocks the click.
        if (GameManager.Instance.CAN_CLICK == false)
        {
            return;
        }

        if(!_isActive)
        {
            return;
        }

        switch(_kind)
        {
            case CLICK_KIND.CLICK:
                // Retries the name lookup at click time in case the target did not exist yet at
                // Start.
                if(_target == null)
                {
                    _target = GameObject.Find(_targetName);
                }

                if(null != _target)
                {
                    if (!_isMute)
                    {
                        SoundManager.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, _clip);
                    }
                    // DontRequireReceiver makes a missing method on the target a silent no-op
                    // instead of an error.
                    _target.SendMessage(_functionName, _param, SendMessageOptions.DontRequireReceiver);
                }
                break;
        }
    }


    void OnPress(bool value)
    {
        _isPress = value;

        if (GameManager.Instance.CAN_CLICK == false)
        {
            return;
        }

        if (!_isActive)
        {
            return;
        }

        // Only a press-down starts the animation; the release is picked up inside AniDown when
        // _isPress turns false.
        if (_isPress && _isScaleAni)
        {
            // Stops the running animation first so two coroutines never write localScale at once.
            if(_scaleAni != null)
            {
                StopCoroutine(_scaleAni);
            }
            _scaleAni = AniDown();
            StartCoroutine(_scaleAni);
        }

        // CLICK has no case here because OnClick handles it.
        switch(_kind)
        {
            case CLICK_KIND.REALSE:
                if(!_isPress)
                {
                    if(_target == null)
                    {
                        _target = GameObject.Find(_targetName);
                    }

                    if(null != _target)
                    {
                        if (!_isMute)
                        {
                            SoundManager.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, _clip);
                        }
                        _target.SendMessage(_functionName, _param, SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
            case CLICK_KIND.PRESS:
                if(_isPress)
                {
                    if(_target == null)
                    {
                        _target = GameObject.Find(_targetName);
                    }

                    if(null != _target)
                    {
                        if (!_isMute)
                        {
                            SoundManager.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, _clip);
                        }
                        _target.SendMessage(_functionName, _param, SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
        }
    }
}
