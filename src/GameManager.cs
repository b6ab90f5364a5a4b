/*
 * Persistent singleton that boots the game and holds app-wide state. Awake sets the frame rate,
 * sleep timeout and encrypted-prefs keys and finds the fade and loading UI. Start then sets
 * language and culture, loads game data, messages and the saved PlayData, and opens the Title
 * scene. A network check starts a coroutine chain that waits for the Firebase game info and then
 * either asks for an update or loads the lobby. Scene changes go through LoadLevel, which runs one
 * async load at a time. The four screen fades share the _isFade lock and the _callBack field, and
 * one fade-in can be queued behind a running fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using UnityEngine.UI;


public class GameManager : SingletonMonoBehaviour<GameManager>
{
    /// <summary>
    /// Current save state. LoadPlayInfo replaces it with a fresh object, CalcPriceCoin reads it and
    /// SavePlayInfo serializes it.
    /// </summary>
    public PlayData _playData { get; private set; }

    /// <summary>
    /// Completion callback shared by FadeOut, FadeInCircle and FadeOutCircle; whichever routine
    /// finishes calls it once and clears it. FadeIn passes its callback as a coroutine argument
    /// instead, so a queued fade-in cannot overwrite this one.
    /// </summary>
    private EventDelegate.Callback _callBack;
    /// <summary>
    /// Tint for the next FadeOutProc; null means white, and it is reset to null after that fade
    /// ends.
    /// </summary>
    private Color? _color;

    //옵션 상태 저장
    private bool _isBgmOn;
    private bool _isEfffectOn;
    private bool _isNotification;


    private float _realtimeSinceStartup = 0.0f;

    private Action<bool> _refreshTimeAction;

    //로딩 이미지
    private GameObject _loadingObj;

    //페이드 관련 변수들
    private UISprite _fadeSpr;
    private BoxCollider _fadeCollider;
    /// <summary>
    /// Holds a fade-in requested while another fade was running. FadeOutProc starts it when it
    /// finishes, and a newer request replaces an older one.
    /// </summary>
    private IEnumerator _fadeInAction;


    //NGUI 서클 로딩페이드 변수들***************
    private UIPanel _loadingCirclePanel;
    private UITexture _loadingCircleTexture;
    private Material _loadingCircleMatrial;
    /// <summary>
    /// Cached shader property IDs for the circle material's _Distance and _Color, filled in Awake
    /// after Init.
    /// </summary>
    private int _circleDistance;
    private int _circleColor;
    //**************************************

    private int _networkConnectCount;

    private DateTime _utcDateTime;
    private float _preTime;

    /// <summary>
    /// True from the first step of LoadLevelProc until its scene and callback are done; LoadLevel
    /// ignores calls while it is set.
    /// </summary>
    public bool _isLoading { get; private set; }
    public string _loadingSceneName { get; private set; }

    public bool _isDailyPopupOn { get; set; }

    public bool _isFade { get; private set; }

    /// <summary>
    /// Input gates that are only stored here; Init starts with clicks off and Awake turns ESC on.
    /// </summary>
    public bool CAN_CLICK { get; private set; }
    public bool CAN_SCROLL_DRAG { get; private set; }
    public bool CAN_ESC { get; private set; }

    public int _adsPopupCount { get; set; }
    public bool TUTORIAL_COMPLETE { get; set; } = false;

    public long _admobDelay { get; set; }
    public long _focusAdmobDelay { get; set; }

    /// <summary>
    /// Static so it can be read without the instance; it tracks whether OnLoading or OffLoading ran
    /// last.
    /// </summary>
    public static bool _isOnLoading { get; private set; }


    //버전
    public string IOS_VERSION;

    //파일 이름
    public string FILENAME;

    public string MARKET_URL_ANDROID;
    public string MARKET_URL_IOS;

    public string STICKYHANDS_FACEBOOK_URL;

    public bool _isUpdate { get; set; }

    public EventDelegate.Callback _loadingDelegate;

    public string[] _noticeUrl { get; set; }
    public string[] _noticeLink { get; set; }
    public int[] _noticeIndex { get; set; }
    public bool _isNoticeShow { get; set; }
    public bool _isGetTime { get; private set; }

    private StringBuilder _stringBuilder = new StringBuilder();

    public Color[] _fadeColor = new Color[] { new Color(0.1f, 0.59f, 0.14f, 1f), new Color(0f, 0.62f, 0.753f, 1f) };

    public string _gameVersion { get; private set; }

    public string _marketUrl { get; private set; }

    public bool _canAdmob { get; set; }

    public int _reviewCount { get; set; } = 0;

    public int _doublePointCount { get; set; } = 0;

    public void SetMarketUrl(string url)
    {
        _marketUrl = url;
    }

    protected override void Awake()
    {
        base.Awake();

        // Keeps this object and its SystemUIRoot fade and loading panels alive through the scene
        // loads LoadLevel performs.
        DontDestroyOnLoad(this.gameObject);

        Application.targetFrameRate = 60;

        // The keys must be set before Init and Start, which go on to read settings and the save
        // through EncryptedPlayerPrefs.
        EncryptedPlayerPrefs.keys = new string[5];

        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_4";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_5";

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Init looks up children by path, so a renamed or missing child under SystemUIRoot makes
        // it throw here.
        Init();

        // Cached after Init; Init calls Shader.PropertyToID directly because these fields are
        // still zero at that point.
        _circleDistance = Shader.PropertyToID("_Distance");
        _circleColor = Shader.PropertyToID("_Color");

        // The Android store link is the default; SetMarketUrl replaces it, and GoUpdate opens
        // whichever link is current.
        _marketUrl = MARKET_URL_ANDROID;
        _gameVersion = Application.version;

        SetCanEsc(true);
    }

    private void Start()
    {
        // The language is set first so SetCurrentCulture can read it; the save is loaded before
        // the Title scene opens.
        SingletonMonoBehaviour<MessageManager>.Instance.SetLanguage();
        SetCurrentCulture();


        //게임데이터 가져옴
        SingletonMonoBehaviour<GameData>.Instance.InitGamedata();


        //메시지 매니저 로딩
        SingletonMonoBehaviour<MessageManager>.Instance.LoadMessage();

        LoadPlayInfo();

        LoadLevel("Title");
    }

    //플레이어 입력 막기
    public void SetCanClick(bool value)
    {
        CAN_CLICK = value;
    }

    //마우스 입력 막기
    public void SetCanScrollDrag(bool value)
    {
        CAN_SCROLL_DRAG = value;
    }

    //ESC 입력 막기
    public void SetCanEsc(bool value)
    {
        CAN_ESC = value;
    }

    //문화권 설정
    public void SetCurrentCulture()
    {
        // Korean selects the "ko" culture; English and any other language use "en".
        switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("ko");
                break;
            case LANGUAGE.ENG:
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en"); ;
                break;
            default:
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en");
                break;
        }
    }

    /// <summary>
    /// Retry handler for the no-network popup; the bool from the popup is ignored and the whole
    /// check runs again.
    /// </summary>
    private void CheckNetwork(bool value)
    {
        CheckNetworkProc();
    }

    public void CheckNetworkForTitle()
    {
        CheckNetworkProc();
    }

    /// <summary>
    /// Returns false while offline. Each offline call increments _networkConnectCount: at counts 0
    /// to 3 it shows a popup whose retry button calls back into this method, and from the fifth
    /// offline call it quits without asking. When the network is reachable it starts
    /// GetGameBaseInfo and returns true.
    /// </summary>
    public bool CheckNetworkProc()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                //다시 한번 물어본다.
                if (_networkConnectCount++ < 4)
                {
                    // Input is switched back on before the popup appears.
                    SetCanClick(true);
                    SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(
                        SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44),
                        SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(3),
                        BUTTON_KIND.MINUS,
                        CheckNetwork,
                        NetworkCheckNo);
                }
                else
                {
                    NetworkCheckNo(true);
                    return false;   
                }
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                StartCoroutine("GetGameBaseInfo");
                return true;
        }
        return true;
    }

    private void NetworkCheckNo(bool value)
    {
        Application.Quit();
    }

    /// <summary>
    /// Last boot step, run once the Firebase info has arrived. It waits one frame, initializes ads
    /// and applies the saved sound switches. It then shows an update popup whose OK opens the
    /// store, or hands off to the title's lobby load.
    /// </summary>
    private IEnumerator GameRun()
    {
        yield return null;

        SingletonMonoBehaviour<AdsManager>.Instance.Init();

        SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(isBgm);
        SingletonMonoBehaviour<SoundManager>.Instance.SwitchEffect(isEffect);


        // _isUpdate is not set in this class; its value at this point decides whether the lobby is
        // loaded.
        if (_isUpdate)
        {
            SetCanClick(true);
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(
                SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44),
                SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(4),
                BUTTON_KIND.OK,
                null,
                null,
                GoUpdate);
        }
        else
        {
            SingletonMonoBehaviour<TitleManager>.Instance.LoadLobby();
        }

    }

    private void GoUpdate(bool value)
    {
        Application.OpenURL(_marketUrl);
    }

    /// <summary>
    /// Records the current UTC time, asks Firebase for the game info and polls its _getGameInfo
    /// flag once per frame until it turns true.
    /// </summary>
    private IEnumerator GetGameBaseInfo()
    {
        _isGetTime = true;

        _utcDateTime = DateTime.UtcNow;

        SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance.GetGameInfo();

        while (!SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._getGameInfo)
        {
            yield return null;
        }

        StartCoroutine("GameRun");
    }

    public DateTime GetUtcTime()
    {
        return DateTime.UtcNow;
    }

    /// <summary>
    /// The same instant as GetUtcTime, converted to the device time zone.
    /// </summary>
    public DateTime GetLocalTime()
    {
        return GetUtcTime().ToLocalTime();
    }

    /// <summary>
    /// Finds the fade sprite, loading panel and circle panel under SystemUIRoot and hides them. The
    /// circle material starts at distance 0.8, the value FadeInCircle ends on.
    /// </summary>
    private void Init()
    {
        _canAdmob = true;

        SetCanClick(false);
        _fadeSpr = transform.Find("SystemUIRoot/FadePanel/FadeSpr").GetComponent<UISprite>();
        _fadeCollider = _fadeSpr.GetComponent<BoxCollider>();

        _fadeSpr.enabled = false;
        _fadeCollider.enabled = false;

        _loadingObj = transform.Find("SystemUIRoot/LoadingPanel").gameObject;
        _loadingObj.SetActive(false);

        _loadingCirclePanel = transform.Find("SystemUIRoot/LoadFadePanel").GetComponent<UIPanel>();

        _loadingCircleTexture = _loadingCirclePanel.transform.Find("LoadCircle").GetComponent<UITexture>();

        _loadingCircleMatrial = _loadingCircleTexture.material;
        _loadingCircleMatrial.SetFloat(Shader.PropertyToID("_Distance"), 0.8f);
        _loadingCirclePanel.Refresh();

        // Firebase analytics, database and AdMob are initialized during Awake, before Start runs.
        SingletonMonoBehaviour<FireBaseAnalyticsManager>.Instance.Init();
        SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance.Init();
        SingletonMonoBehaviour<AdmobManager>.Instance.Init();
    }

    public void SetNoticeView(bool value)
    {
        _isNoticeShow = value;
    }

    /// <summary>
    /// Ignored while another load is running. With isLoadingScene set, the target name and delegate
    /// are saved in _loadingSceneName and _loadingDelegate and the "loading" scene opens instead.
    /// The same delegate is also passed on, so it runs once that scene has loaded.
    /// </summary>
    public void LoadLevel(string sceneName, EventDelegate.Callback _delegate = null, bool isLoadingScene = false)
    {
        if (_isLoading)
            return;

        // The object pool is reset before every accepted load, including a load into the loading
        // scene.
        SingletonMonoBehaviour<ObjectPool>.Instance.Init();

        if (isLoadingScene == false)        
            StartCoroutine(LoadLevelProc(sceneName, _delegate));        
        else
        {
            _loadingSceneName = sceneName;
            _loadingDelegate = _delegate;
            StartCoroutine(LoadLevelProc("loading", _delegate));
        }
    }

    /// <summary>
    /// StartCoroutine runs this body up to its first yield at once, so _isLoading is already true
    /// when LoadLevel returns and a second call in the same frame is ignored.
    /// </summary>
    private IEnumerator LoadLevelProc(string sceneName, EventDelegate.Callback _delegate)
    {
        _isLoading = true;

        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName);

        while (!op.isDone)
            yield return null;

        // The callback runs after the new scene has loaded but before _isLoading clears, so a
        // LoadLevel call made from inside it is ignored.
        if (_delegate != null)
            _delegate();

        _isLoading = false;
    }

    /// <summary>
    /// These setting getters read EncryptedPlayerPrefs on every call and return true when the key
    /// was never written. The setters store 1 or 0 and keep a copy in a private field that the
    /// getters do not read.
    /// </summary>
    public bool isNotification
    {
        get
        {
            if (EncryptedPlayerPrefs.HasKey("NOTIFICATION"))
                return EncryptedPlayerPrefs.GetInt("NOTIFICATION").Equals(1);
            else
                return true;
        }
        set
        {
            _isNotification = value;
            EncryptedPlayerPrefs.SetInt("NOTIFICATION", (_isNotification) ? 1 : 0);
        }
    }

    public bool isBgm
    {
        get
        {
            if (EncryptedPlayerPrefs.HasKey("BGM"))
                return EncryptedPlayerPrefs.GetInt("BGM").Equals(1);
            else
                return true;
        }
        set
        {
            _isBgmOn = value;
            EncryptedPlayerPrefs.SetInt("BGM", (_isBgmOn) ? 1 : 0);
        }
    }

    public bool isEffect
    {
        get
        {
            if (EncryptedPlayerPrefs.HasKey("Effect"))
                return EncryptedPlayerPrefs.GetInt("Effect").Equals(1);
            else
                return true;
        }
        set
        {
            _isEfffectOn = value;
            EncryptedPlayerPrefs.SetInt("Effect", (_isEfffectOn) ? 1 : 0);
        }
    }

    //서서히 밝아지는 로딩페이드
    public void BlackFadeIn()
    {
        // Two-second fade of a black overlay from opaque to clear, with no callback.
        FadeIn(2f, Color.black, null);
    }
    public void WhiteFadeIn()
    {
        FadeIn(2f, Color.white, null);
    }
    public void OnLoading()
    {
        // Shows the loading panel and records this in the static _isOnLoading flag.
        _isOnLoading = true;
        _loadingObj.SetActive(true);
    }

    public void OffLoading()
    {
        _isOnLoading = false;
        _loadingObj.SetActive(false);
    }


    //밝아지는 화면
    public bool FadeIn(float inTime, Color? color = null, EventDelegate.Callback callBack = null, bool isLinear = false)
    {
        if(_isFade)
        {
            _fadeInAction = FadeInProc(inTime, color, callBack, isLinear);
            return false;
        }

        StartCoroutine(FadeInProc(inTime, color, callBack, isLinear));
        
        return true;
    }

    //어두어 지는 화면 이미지
    public bool FadeOut(float outTime, Color? color = null, EventDelegate.Callback callBack = null, bool isLinear = false)
    {
        if (_isFade)
            return false;

        _callBack = callBack;
        _color = color;

        StartCoroutine(FadeOutProc(outTime, isLinear));

        return true;
    }

    //로딩페이드
    public bool FadeInCircle(float outTime, EventDelegate.Callback callBack = null)
    {
        if (_isFade)
            return false;

        _callBack = callBack;

        StartCoroutine(FadeInCircleProc(outTime));

        return true;
    }
    /// <summary>
    /// Closes the circle from 0.8 to 0 in col. If isEndOff is false the texture stays enabled
    /// afterwards and keeps the screen covered.
    /// </summary>
    public bool FadeOutCircle(float outTime, Color col, bool isEndOff = true, EventDelegate.Callback callBack = null)
    {
        if (_isFade)
            return false;

        _callBack = callBack;

        StartCoroutine(FadeOutCircleProc(outTime, isEndOff, col));

        return true;
    }

    //밝아지는 화면
    private IEnumerator FadeInProc(float inTime, Color? col, EventDelegate.Callback callBAck, bool isLinear)
    {

        // Only the tint's RGB is used; the loop sets the alpha.
        _fadeSpr.color = col != null ? new Color(col.Value.r, col.Value.g, col.Value.b, 0.0f) : new Color(1.0f, 1.0f, 1.0f, 0.0f);

        _isFade = true;

        float fs = 0.0f;

        //while full fade control
        while (fs < 1.0f)
        {
            fs += Time.unscaledDeltaTime / inTime;

            if (isLinear)
            {
                _fadeSpr.alpha = NGUIMath.Lerp(1.0f, 0, fs);
            }
            else
            {
                _fadeSpr.alpha = NGUIMath.SpringLerp(1.0f, 0, 10f, fs);
            }
            yield return null;
        }

        // Snaps alpha to exactly 0 because the last step can leave it just off target. The overlay
        // and its touch-blocking collider are then turned off.
        _fadeSpr.alpha = 0.0f;

        _fadeCollider.enabled = false;
        _fadeSpr.enabled = false;

        // The callback runs before _isFade clears, so a fade started from inside it is refused or
        // queued.
        if (callBAck != null)
            callBAck();

        _isFade = false;

        _fadeInAction = null;

    }

    //점점 어두어 지는 화면
    private IEnumerator FadeOutProc(float outTime, bool isLinear)
    {
        // The overlay and its collider are enabled first so the collider can block touches for the
        // whole fade. Alpha then rises from 0 to 1 with the same unscaled timing as FadeInProc.
        _fadeCollider.enabled = true;
        _fadeSpr.enabled = true;
        _fadeSpr.color = _color != null ? new Color(_color.Value.r, _color.Value.g, _color.Value.b, 0.0f) : new Color(1.0f, 1.0f, 1.0f, 0.0f);

        _isFade = true;

        float fs = 0.0f;
        while (fs < 1.0f)
        {
            fs += Time.unscaledDeltaTime / outTime;
            if (isLinear)
            {
                _fadeSpr.alpha = NGUIMath.Lerp(0, 1.0f, fs);
            }
            else
            {
                _fadeSpr.alpha = NGUIMath.SpringLerp(0, 1.0f, 10f, fs);
            }
            yield return null;
        }

        _fadeSpr.alpha = 1.0f;

        // The callback runs while _isFade is still true. A FadeIn called from it is therefore
        // queued in _fadeInAction and started just below, which chains a fade-out and a fade-in.
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
        _color = null;

        _isFade = false;

        if (_fadeInAction != null)
            StartCoroutine(_fadeInAction);
    }

    private IEnumerator FadeInCircleProc(float outTime)
    {
        // Drives the shader's _Distance from 0 to 0.8, refreshing the panel every frame so NGUI
        // redraws with the new material value, then hides the texture.
        _isFade = true;
        _loadingCircleTexture.enabled = true;

        _loadingCircleMatrial.SetFloat(_circleDistance, 0.0f);

        _loadingCirclePanel.Refresh();

        float fs = 0.0f;
        while (fs < 1.0f)
        {
            fs += Time.unscaledDeltaTime / outTime;
            _loadingCircleMatrial.SetFloat(_circleDistance, Mathf.Lerp(0f, 0.8f, fs));
            _loadingCirclePanel.Refresh();
            yield return null;
        }

        _loadingCircleMatrial.SetFloat(_circleDistance, 0.8f);
        _loadingCirclePanel.Refresh();
        _loadingCircleTexture.enabled = false;

        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
        _isFade = false;
    }

    private IEnumerator FadeOutCircleProc(float outTime, bool isEndOff, Color col)
    {
        // Sets the color and drives _Distance from 0.8 down to 0. Unlike the other fades, it
        // clears _isFade before the callback, so the callback can start the next fade directly.
        _isFade = true;
        _loadingCircleTexture.enabled = true;

        _loadingCircleMatrial.SetFloat(_circleDistance, 0.8f);
        _loadingCircleMatrial.SetColor(_circleColor, col);

        _loadingCirclePanel.Refresh();

        float fs = 0.0f;
        while (fs < 1.0f)
        {
            fs += Time.unscaledDeltaTime / outTime;
            _loadingCircleMatrial.SetFloat(_circleDistance, Mathf.Lerp(0.8f, 0f, fs));
            _loadingCirclePanel.Refresh();
            yield return null;
        }

        _loadingCircleMatrial.SetFloat(_circleDistance, 0f);
        _loadingCirclePanel.Refresh();
        _loadingCircleTexture.enabled = !isEndOff;

        _isFade = false;

        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }

    }

    public void LoadingSceneOnFadeCircle(bool value)
    {
        // Shows or hides the circle texture at once, without animating it or touching _isFade.
        _loadingCircleTexture.enabled = value;
    }

    //타임 스케일
    public void SetTimeScale(float value = 1.0f)
    {
        // The fades use unscaled time, so they keep running after SetTimeScale(0).
        Time.timeScale = value;
    }

    public long CalcPriceCoin(long price)
    {
        // Returns the coins left after paying without changing the balance; a negative result
        // means too few coins. For example, 100 coins and a price of 150 give -50.
        return _playData._coin - price;
    }

    public void LoadPlayInfo(Action<bool> action = null)
    {
        // Each call builds a new PlayData. If FILENAME exists in the prefs, the stored string is
        // decoded by ConvertData.LoadData, parsed as CPlayerData JSON and copied in; otherwise
        // Init sets default values.
        _playData = new PlayData();

        if (EncryptedPlayerPrefs.HasKey(FILENAME))
        {
            CPlayerData playerData = JsonUtility.FromJson<CPlayerData>((string)ConvertData.LoadData(EncryptedPlayerPrefs.GetString(FILENAME)));
            playerData.MoveToData(_playData);
        }
        else
        {
            _playData.Init();
        }
    }

    //기기의 대각 인치 계산
    public float DeviceDiagonalSizeInInches()
    {
        // Pixels divided by dpi give the inches on each side. For example, 1080×1920 at 400 dpi
        // gives 2.7 and 4.8, so the diagonal is √30.33 ≈ 5.51.
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

        Debug.LogError("Getting Device Inches : " + diagonalInches);

        return diagonalInches;
    }

    private void OnApplicationFocus(bool value)
    {
    }

    public void ResetData()
    {
        _playData.Init();
    }
    public void SavePlayInfo(Action<bool> action = null)
    {
        // Reverse of LoadPlayInfo: PlayData becomes CPlayerData, then JSON, then
        // ConvertData.SaveData output stored under FILENAME. If an action is given, it is called
        // with true after the write.
        CPlayerData playerData = new CPlayerData(_playData);

        string str = ConvertData.SaveData(JsonUtility.ToJson(playerData));
        EncryptedPlayerPrefs.SetString(FILENAME, str);

        if (action != null)
            action(true);
    }

    public static float CultureNumeric(string value)
    {
        // Parses with invariant formatting, so "1.5" gives 1.5 whatever culture SetCurrentCulture
        // has set.
        return Convert.ToSingle(value, NumberFormatInfo.InvariantInfo);
    }
    public static double CultureNumericDouble(string value)
    {
        return Convert.ToDouble(value, NumberFormatInfo.InvariantInfo);
    }

    public void GameQuit(bool value)
    {
        Application.Quit();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();        
    }
}
