/*
 * Shows a pooled building marker with a construction gauge, a whole-number percent label and a
 * check mark. SetBuilding reparents and resets the marker, stores the progress through SetPercent
 * and then activates it. PlayAni reads the value SetPercent stored, so progress must be set before
 * PlayAni can choose the completion animation. ClickComplete acts only after that completion
 * branch has run, and ObjectOff hands the marker back to the pool.
 */
using UnityEngine;
using Facebook.Unity;

public class CBuilding : CObject
{
    UILabel _percent;
    UISprite _check;

    UISprite _fillSpr;

    /// <summary>
    /// Index 0 is the normal forward animation and index 1 the completion loop, both picked in
    /// PlayAni.
    /// </summary>
    static string[] _aniName = { "popupGo", "popupGoLoop" };

    Animation _ani;

    bool _isComplete = false;

    float _percentValue; // 게이지 조절

    /// <summary>
    /// Index 0 is full size and index 1 is 70 percent, chosen by SetScale(bool).
    /// </summary>
    Vector3[] _scale = { new Vector3(1f, 1f, 1f), new Vector3(0.7f, 0.7f, 0.7f) };

    /// <summary>
    /// World position of the percent label, taken fresh on every read.
    /// </summary>
    public Vector3 _flyingPointPos
    {
        get
        {
            return _percent.transform.position;
        }
    }

    public override void Awake()
    {
        base.Awake();

        _percent = _transform.Find(string.Format("PercentBg/ForwardBg/Label")).GetComponent<UILabel>();
        _check = _transform.Find(string.Format("PercentBg/ForwardBg/Check")).GetComponent<UISprite>();
        _fillSpr = _transform.Find("PercentBg/Slide").GetComponent<UISprite>();

        _ani = _transform.GetComponent<Animation>();
    }

    public void SetScale(bool isBig)
    {
        if (isBig)
        {
            _transform.localScale = _scale[0];
        }
        else
        {
            _transform.localScale = _scale[1];
        }

    }

    public void SetScale(Vector3 scale)
    {
        _transform.localScale = scale;
    }

    public void PlayAni(bool isLast)
    {
        // 그 전 애니메이션 실행중이면 정지
        if (_ani.isPlaying)
            _ani.Stop();

        // 진행도 100퍼이고 isLast 값이 true 이면 건설완료 애니메이션 그 외는 기본 전진애니메이션
        if (isLast && _percentValue >= 1.0f)
        {
            _percent.enabled = false; // 포인트표시 비활성화
            _check.enabled = true; // 완료표시 활성화
            // Marks the building as complete so ClickComplete will respond; only SetBuilding
            // clears it again.
            _isComplete = true;
            _ani.Play(_aniName[1]);  // 마지막 전진애니메이션 true = _aniName[1]
        }
        else
            _ani.Play(_aniName[0]);  //  일반적인 전진애니메이션 idle = _aniName[0]
    }

    public override void SetBuilding(Transform parent, float percent)
    {
        // A pooled marker can be reused while an animation is still running, so it is stopped
        // before the reset.
        if (_ani.isPlaying)
            _ani.Stop();

        _transform.parent = parent;
        _transform.localScale = Vector3.one;
        _transform.localPosition = Vector3.zero;

        _percent.enabled = true;
        _check.enabled = false;

        _isComplete = false;

        // Label and check are reset first, so a reused marker shows the percent again and hides
        // the check.
        SetPercent(percent);

        ObjectOn();
    }

    public void EnableObject(bool value)
    {
        _gameobject.SetActive(value);
    }

    // 건물 진행률 세팅
    public void SetPercent(float percent)
    {
        // percent 만큼 게이지를 채움
        _percentValue = percent;
        // fillAmount works on a 0 to 1 fraction, so percent is expected as a fraction, for example
        // 0.4567.
        _fillSpr.fillAmount = _percentValue;

        // 퍼센트를 소수 둘째 자리에서 버리는 것으로 표시함
        double truncPercent = System.Math.Truncate((percent * 100f));

        // The text keeps only the whole percent: 0.4567 becomes 45.67 after multiplying by 100,
        // Truncate drops the fraction, and the label reads "45%".
        _percent.text = string.Format("{0}%", (truncPercent));


    }

    void ClickComplete(string param)
    {
        if (!_isComplete)
            return;

        // Only a completed marker spawns the touch effect at its own position and reports the
        // click to the UI controller.
        SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.TOUCHBOOM).SetEffectPosition(_transform.position);

        SingletonMonoBehaviour<IngameUIController>.Instance.SetBuildCompleteClick();

    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
    }

    public override void ObjectOff()
    {
        // Going off means returning to the BUILDING pool rather than deactivating here.
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.BUILDING, this);
    }

}
