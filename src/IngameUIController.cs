using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The Stage HUD: score and time, the game and lobby buttons, item counts, the pause and result
/// popups, the win animation, the balloon, the free-points and share buttons, and the flight of a
/// game's points into the village with the building steps that follow.
///
/// Fields the Stage view must set:
///   _cardPanel (Transform) the panel cards are parented to; _uiCamera (Camera) the NGUI camera;
///   _uiRoots (UIRoot); _topInfoPanelTr (Transform) the top panel flying points are parented to;
///   _youWinSpr (UISprite), _youWinAni (Animation), _colorPaper (ParticleSystem): the win title and confetti;
///   _fireWorksSoundManager (FireWorksSoundManager) the age-complete fireworks;
///   _scoreObj / _scoreLabel, _timeObj / _timeLabel: the score and time widgets and their labels;
///   _gameModeLabel (UILabel) the draw count of the game, "1" or "3";
///   _gameButtons (GameObject) the in-game buttons: hint, undo, shuffle, new game, pause;
///   _hintCountLabel, _undoCountLabel, _shuffleCountLabel (UILabel) the item counts on those buttons;
///   _bottomButtons (GameObject) the lobby's bottom bar (shop, settings, share, free points ...);
///   _lobbyUI (GameObject) what only the lobby shows; _leftArrow, _rightArrow (GameObject) the age arrows;
///   _bestScoreObj / _bestScoreLabel the best score shown for cleared ages;
///   _adsPointButton (GameObject, with a UIButtonClick to StageManager.ClickAdsPoint) and _adsPointLabel;
///   _shareIcon (GameObject) the badge on the share button while the share reward is due;
///   _balloonObj (GameObject) the balloon; _goodjobObj (GameObject); _buildCompleteLabel (UILabel);
///   _villageInfoTr (Transform) holder of the goodjob and build-complete text, moved with the village;
///   _pausePopup (GameObject) and _pauseDirectionLabel (UILabel) the card side shown in it;
///   _resultPopup (GameObject), _resultScoreLabel, _resultTimeLabel, _resultBestScoreLabel,
///   _resultWinningStreakLabel (UILabel).
/// Click methods for UIButtonClick (target: this object):
///   ClickPauseResume, ClickPauseRetry, ClickPauseDirection (pause popup), ClickResultOk (result popup),
///   ClickBalloon (the balloon).
/// </summary>
public class IngameUIController : SingletonMonoBehaviour<IngameUIController>
{
    #region inspector
    public Transform _cardPanel;
    public Camera _uiCamera;
    public UIRoot _uiRoots;
    public Transform _topInfoPanelTr;

    public UISprite _youWinSpr;
    public Animation _youWinAni;
    public ParticleSystem _colorPaper;
    public FireWorksSoundManager _fireWorksSoundManager;

    public GameObject _scoreObj;
    public UILabel _scoreLabel;
    public GameObject _timeObj;
    public UILabel _timeLabel;
    public UILabel _gameModeLabel;

    public GameObject _gameButtons;
    public UILabel _hintCountLabel;
    public UILabel _undoCountLabel;
    public UILabel _shuffleCountLabel;

    public GameObject _bottomButtons;
    public GameObject _lobbyUI;
    public GameObject _leftArrow;
    public GameObject _rightArrow;

    public GameObject _bestScoreObj;
    public UILabel _bestScoreLabel;

    public GameObject _adsPointButton;
    public UILabel _adsPointLabel;
    public GameObject _shareIcon;

    public GameObject _balloonObj;

    public GameObject _goodjobObj;
    public UILabel _buildCompleteLabel;
    public Transform _villageInfoTr;

    public GameObject _pausePopup;
    public UILabel _pauseDirectionLabel;

    public GameObject _resultPopup;
    public UILabel _resultScoreLabel;
    public UILabel _resultTimeLabel;
    public UILabel _resultBestScoreLabel;
    public UILabel _resultWinningStreakLabel;
    #endregion

    #region state read by others
    /// <summary>
    /// True while points fly to the village and the building steps run, so the lobby takes no tap.
    /// </summary>
    public bool _isLevelUpPointProc { get; private set; }
    /// <summary>
    /// The points filled the age's last structure; EarlyPointAgeCompletePorc is still to run.
    /// </summary>
    public bool _isAgeClear { get; private set; }
    /// <summary>
    /// An age was completed since the lobby was last left, so a share tells of it.
    /// </summary>
    public bool _isAgeClearShare { get; private set; }
    /// <summary>
    /// The balloon is out, waiting for its tap.
    /// </summary>
    public bool _isBalloonOn { get; private set; }
    /// <summary>
    /// Seconds of play left before the next balloon comes.
    /// </summary>
    public float _balloonTime { get; private set; }
    #endregion

    /// <summary>
    /// One flying point carries this many points, with at least one and at most _maxFlyingCount a
    /// flight.
    /// </summary>
    private const int _pointPerFlying = 50;
    private const int _maxFlyingCount = 10;
    private const float _flyingInterval = 0.08f;
    /// <summary>
    /// The win animation runs at least this long before the result popup shows.
    /// </summary>
    private const float _youWinShowTime = 2.5f;
    private const float _fireWorksTime = 3.0f;

    private StringBuilder _sb = new StringBuilder();

    private UIButtonClick _adsPointClick;
    private bool _isNoAdsLabel;
    private float _adCheckTime;

    private bool _isFlying;
    private bool _isWaitBuildClick;
    private bool _isBuilding;
    private CObject[] _godsRays;

    private bool _isYouWin;
    private float _youWinTime;

    protected override void Awake()
    {
        base.Awake();

        _adsPointClick = _adsPointButton.GetComponent<UIButtonClick>();
    }

    /// <summary>
    /// The lobby state of the HUD at the Stage start, before the village is built.
    /// </summary>
    public void Init()
    {
        _isLevelUpPointProc = false;
        _isAgeClear = false;
        _isAgeClearShare = false;
        _isWaitBuildClick = false;
        _isBuilding = false;
        _isFlying = false;
        _isYouWin = false;
        _isBalloonOn = false;
        _balloonTime = SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._balloonDelayValue;

        _youWinSpr.enabled = false;
        _goodjobObj.SetActive(false);
        _buildCompleteLabel.enabled = false;
        _pausePopup.SetActive(false);
        _resultPopup.SetActive(false);

        _gameButtons.SetActive(false);
        _scoreObj.SetActive(false);
        _timeObj.SetActive(false);
        _bottomButtons.SetActive(true);
        _lobbyUI.SetActive(true);
        _bestScoreObj.SetActive(false);

        InitScore();
        InitTime();
        SetHint();
        SetUndo();
        SetShuffle();
        SetShareIcon(SingletonMonoBehaviour<StageManager>.Instance.CheckShareCoin());

        // Points kept by a stop while a full gauge waited for its tap fly on once the village is built.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._point > 0)
        {
            StartCoroutine(KeptPointProc());
        }
    }

    private IEnumerator KeptPointProc()
    {
        yield return null;
        SingletonMonoBehaviour<StageManager>.Instance.SetBonusPoint(SingletonMonoBehaviour<GameManager>.Instance._playData._point);
        yield return StartCoroutine(ShareCoinProc());
    }

    private void Update()
    {
        switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PLAY:
                // The balloon's delay runs with the game clock: not while dealing or shuffling, nor
                // after giving up.
                if (!_isBalloonOn && !SingletonMonoBehaviour<StageManager>.Instance._gameGiveUp && !SingletonMonoBehaviour<CardManager>.Instance._isCardShuffle)
                {
                    _balloonTime -= Time.deltaTime;
                    if (_balloonTime <= 0.0f)
                    {
                        _balloonTime = 0.0f;
                        _isBalloonOn = true;
                    }
                }
                break;
            case GAME_STATUS.LOBBY:
                // An ad that arrives after the button showed "no ad" makes the free points ready.
                if (_isNoAdsLabel && Time.time - _adCheckTime >= 1.0f)
                {
                    _adCheckTime = Time.time;
                    if (SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady())
                    {
                        SingletonMonoBehaviour<StageManager>.Instance.CheckFreeCoinCharge();
                    }
                }
                break;
        }

        // The balloon shows only in play; everything else sets _isBalloonOn alone.
        _balloonObj.SetActive(_isBalloonOn && SingletonMonoBehaviour<StageManager>.Instance._gameStatus == GAME_STATUS.PLAY);
    }

    #region score, time, mode, items
    public void InitScore()
    {
        SetScore(0);
    }

    public void InitTime()
    {
        SetTime(0.0f);
    }

    public void SetScore(int score)
    {
        SetNumber(_scoreLabel, score);
    }

    public void SetTime(float time)
    {
        SetTime(_timeLabel, time);
    }

    /// <summary>
    /// Minutes and seconds; 3725 s shows "62:05".
    /// </summary>
    private void SetTime(UILabel label, float time)
    {
        int seconds = (int)time;
        _sb.Length = 0;
        _sb.AppendFormat("{0:00}:{1:00}", seconds / 60, seconds % 60);
        label.text = _sb.ToString();
    }

    private void SetNumber(UILabel label, int value)
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", value);
        label.text = _sb.ToString();
    }

    /// <summary>
    /// Shows how many cards a draw turns up in the game's mode.
    /// </summary>
    public void SetGameModeInfo()
    {
        _gameModeLabel.text = SingletonMonoBehaviour<StageManager>.Instance._gameKind == GAME_KIND.ONE ? "1" : "3";
    }

    public void SetHint()
    {
        SetNumber(_hintCountLabel, SingletonMonoBehaviour<GameManager>.Instance._playData._hintItemCount);
    }

    public void SetUndo()
    {
        SetNumber(_undoCountLabel, SingletonMonoBehaviour<GameManager>.Instance._playData._undoItemCount);
    }

    public void SetShuffle()
    {
        SetNumber(_shuffleCountLabel, SingletonMonoBehaviour<GameManager>.Instance._playData._shuffleItemCount);
    }

    /// <summary>
    /// Writes again every text this class set, after a language (and number culture) change.
    /// </summary>
    public void RefreshLabels()
    {
        SetScore(SingletonMonoBehaviour<StageManager>.Instance._point);
        SetTime(SingletonMonoBehaviour<StageManager>.Instance._gameTime);
        SetGameModeInfo();
        SetHint();
        SetUndo();
        SetShuffle();
        SetBestScoreLabel();
    }
    #endregion

    #region game and lobby UI
    /// <summary>
    /// The in-game buttons, and with withInfo the score and time as well.
    /// </summary>
    public void SwitchGameButtons(bool value, bool withInfo)
    {
        _gameButtons.SetActive(value);

        if (withInfo)
        {
            _scoreObj.SetActive(value);
            _timeObj.SetActive(value);
        }
    }

    public void SwitchBottomButtons(bool value)
    {
        _bottomButtons.SetActive(value);
    }

    /// <summary>
    /// Leaving the lobby hides the arrows; coming back lets the village show the ones that fit.
    /// </summary>
    public void SwitchLobbyUI(bool value)
    {
        _lobbyUI.SetActive(value);

        if (value)
        {
            SingletonMonoBehaviour<UIVillage>.Instance.ArrowCheck();
        }
        else
        {
            SwitchLeftArrow(false);
            SwitchRightArrow(false);
            _isAgeClearShare = false;
        }
    }

    public void SwitchLeftArrow(bool value)
    {
        _leftArrow.SetActive(value);
    }

    public void SwitchRightArrow(bool value)
    {
        _rightArrow.SetActive(value);
    }

    /// <summary>
    /// A cleared age shows the best score in place of the free-points button: its points have no
    /// structure left to go to.
    /// </summary>
    public void SwitchBestScore(bool value)
    {
        if (value)
        {
            SetBestScoreLabel();
        }

        _bestScoreObj.SetActive(value);
        _adsPointButton.SetActive(!value);
    }

    public void OffBestScore()
    {
        _bestScoreObj.SetActive(false);
    }

    private void SetBestScoreLabel()
    {
        SetNumber(_bestScoreLabel, SingletonMonoBehaviour<GameManager>.Instance._playData._bestScore);
    }

    /// <summary>
    /// The score widget alone, shown in the lobby while points fly from it.
    /// </summary>
    public void SwitchPointObj(bool value)
    {
        _scoreObj.SetActive(value);
    }

    /// <summary>
    /// Keeps the goodjob and build-complete text over the village when PosManager moves it for the
    /// banner.
    /// </summary>
    public void SetVillagePos()
    {
        _villageInfoTr.localPosition = SingletonMonoBehaviour<PosManager>.Instance._villagePanel.localPosition;
    }
    #endregion

    #region pause
    public void SwitchPausePopup(bool value)
    {
        _pausePopup.SetActive(value);
    }

    /// <summary>
    /// The card side in the pause popup: msg 69 left, msg 70 right.
    /// </summary>
    public void CheckDirection()
    {
        bool isLeft = SingletonMonoBehaviour<GameManager>.Instance._playData._cardPos == CARD_POS.LEFT;
        _pauseDirectionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(isLeft ? 69 : 70);
    }

    /// <summary>
    /// The pause popup was opened with StageManager.ClosePause as its close function, so a button
    /// that closes it takes that function off first.
    /// </summary>
    public void ClickPauseResume(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        SingletonMonoBehaviour<StageManager>.Instance.ClosePause(true);
    }

    /// <summary>
    /// Deals the same cards again. ClosePause puts the status back to PLAY, which ReTry leaves as
    /// it is.
    /// </summary>
    public void ClickPauseRetry(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        SingletonMonoBehaviour<StageManager>.Instance.ClosePause(true);

        SetBalloonOn(false, SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._balloonDelayValue);
        SingletonMonoBehaviour<CardManager>.Instance.ReTry();
    }

    public void ClickPauseDirection(string param)
    {
        bool isLeft = SingletonMonoBehaviour<GameManager>.Instance._playData._cardPos == CARD_POS.LEFT;
        SingletonMonoBehaviour<CardManager>.Instance.SwitchCardPos(isLeft ? CARD_POS.RIGHT : CARD_POS.LEFT);
        CheckDirection();
    }
    #endregion

    #region win and result
    /// <summary>
    /// The auto-complete has begun: the balloon goes and the win animation starts while the cards
    /// play home.
    /// </summary>
    public void YouWin()
    {
        _isBalloonOn = false;
        StartYouWin();
    }

    private void StartYouWin()
    {
        if (_isYouWin)
            return;

        _isYouWin = true;
        _youWinTime = Time.time;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.YOUWIN);
        SingletonMonoBehaviour<ResultCard>.Instance.StartResultCard();
    }

    /// <summary>
    /// Every card is home: the win counts (best score, winning streak), the running-game save is
    /// dropped, and the result popup follows the win animation.
    /// </summary>
    public void OpenResult()
    {
        StartYouWin();

        PlayData playData = SingletonMonoBehaviour<GameManager>.Instance._playData;
        int point = SingletonMonoBehaviour<StageManager>.Instance._point;

        if (point > playData._bestScore)
        {
            playData.SetBestScore(point);
        }

        playData.SetWinningStreak(1);
        if (playData._winningStreakPoint > playData._bestWinningStreak)
        {
            playData.SetBestWinningStreak(playData._winningStreakPoint);
        }

        SingletonMonoBehaviour<StageManager>.Instance.CanSaveGame(false);
        SingletonMonoBehaviour<StageManager>.Instance._gameSaveData.DeleteData();
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

        // The finished board is what a share shows.
        SingletonMonoBehaviour<StageManager>.Instance.SwitchShareCamera(true);

        StartCoroutine(OpenResultProc());
    }

    private IEnumerator OpenResultProc()
    {
        while (Time.time - _youWinTime < _youWinShowTime)
        {
            yield return null;
        }

        SwitchGameButtons(false, true);

        PlayData playData = SingletonMonoBehaviour<GameManager>.Instance._playData;
        SetNumber(_resultScoreLabel, SingletonMonoBehaviour<StageManager>.Instance._point);
        SetTime(_resultTimeLabel, SingletonMonoBehaviour<StageManager>.Instance._gameTime);
        SetNumber(_resultBestScoreLabel, playData._bestScore);
        SetNumber(_resultWinningStreakLabel, playData._winningStreakPoint);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.POPUP);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(ResultOk);
        _resultPopup.SetActive(true);
    }

    public void ClickResultOk(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        ResultOk(true);
    }

    /// <summary>
    /// The win animation stops, the board is cleared, and the points of the game fly to the
    /// village; a cleared age takes none, and the lobby comes back at once.
    /// </summary>
    private void ResultOk(bool value)
    {
        if (!_resultPopup.activeSelf)
            return;

        _resultPopup.SetActive(false);

        SingletonMonoBehaviour<ResultCard>.Instance.StopResultCard();
        _isYouWin = false;

        HideCards();

        if (!SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge() && SingletonMonoBehaviour<StageManager>.Instance._point > 0)
        {
            StartCoroutine(EarlyPointProc(ResultPointAction, true));
        }
        else
        {
            ReturnToLobby(true);
        }
    }

    private void ResultPointAction(bool value)
    {
        SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SetBrightColor();

        if (_isAgeClear)
        {
            StartCoroutine(ResultAgeCompleteProc());
        }
        else
        {
            ReturnToLobby(true);
        }
    }

    private IEnumerator ResultAgeCompleteProc()
    {
        yield return StartCoroutine(EarlyPointAgeCompletePorc());

        SingletonMonoBehaviour<StageManager>.Instance.CheckReview();
    }

    /// <summary>
    /// Cards leave the screen without going back to the pool: the next deal returns them there
    /// itself.
    /// </summary>
    private void HideCards()
    {
        List<CCard> cards = SingletonMonoBehaviour<CardManager>.Instance.WholeCardList;
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].SwitchActive(false);
        }
    }

    /// <summary>
    /// Back to the lobby after a game ended or was given up: no running game is kept, the lobby
    /// UI and the village's arrows, title and best score come back. isFinishedGame counts the game
    /// for the review prompt.
    /// </summary>
    private void ReturnToLobby(bool isFinishedGame)
    {
        HideCards();
        SingletonMonoBehaviour<StageManager>.Instance.CanSaveGame(false);
        SingletonMonoBehaviour<StageManager>.Instance._gameSaveData.DeleteData();

        _isBalloonOn = false;
        _pausePopup.SetActive(false);

        SwitchGameButtons(false, true);
        SwitchBottomButtons(true);

        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);
        SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1.0f);
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);
        SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(true);

        SwitchLobbyUI(true);
        SingletonMonoBehaviour<UIVillage>.Instance.SetAgeTitle();

        SingletonMonoBehaviour<CardManager>.Instance.SwitchWinningCount(SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint >= 2, true);
        SetShareIcon(SingletonMonoBehaviour<StageManager>.Instance.CheckShareCoin());

        _isLevelUpPointProc = false;
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

        if (isFinishedGame)
        {
            SingletonMonoBehaviour<StageManager>.Instance.CheckReview();
        }
    }
    #endregion

    #region points to the village
    /// <summary>
    /// The game's points (StageManager._point) fly to the current structure's gauge and fill it.
    /// A full gauge waits for its tap and is built (SetBuildCompleteClick), and the points left go
    /// on to the next level. Filling the age's last level sets _isAgeClear and stops: the caller
    /// then runs EarlyPointAgeCompletePorc. isResult: the points of a won game, flown from the
    /// result, with the score widget shown for the flight. The callback runs at the end.
    /// </summary>
    public IEnumerator EarlyPointProc(Action<bool> action, bool isResult)
    {
        _isLevelUpPointProc = true;
        bool canScroll = SingletonMonoBehaviour<GameManager>.Instance.CAN_SCROLL_DRAG;
        SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(false);

        CAge age = SingletonMonoBehaviour<UIVillage>.Instance._currentAge;

        if (isResult)
        {
            SwitchPointObj(true);

            // ResultCard brings the village back a frame after the win animation stops.
            int frames = 0;
            while (!age._object.activeSelf && frames < 10)
            {
                frames++;
                yield return null;
            }
        }

        // Every caller has points to give and an age not yet cleared.
        int total = SingletonMonoBehaviour<StageManager>.Instance._point;
        while (total > 0)
        {
            int remain = GetRemainPoint(age);
            int give = Mathf.Min(total, remain);
            bool isFull = give >= remain;
            bool isLastLevel = age.IsLastLevel(give);

            if (give > 0)
            {
                yield return StartCoroutine(FlyPointProc(age, give, total));
            }
            else
            {
                // A gauge left full shows its completion and waits for the tap.
                age._building.PlayAni(true);
            }

            total -= give;

            if (!isFull)
                break;

            if (isLastLevel)
            {
                _isAgeClear = true;
                break;
            }

            // The filled gauge and the points still to fly are kept while the tap is awaited.
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetPoint(total);
            SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
            yield return StartCoroutine(WaitBuildProc());
        }

        // Points left when the age completes have no structure left to go to.
        SingletonMonoBehaviour<StageManager>.Instance.SetBonusPoint(0);
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetPoint(0);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

        if (!_isAgeClear)
        {
            _isLevelUpPointProc = false;
            SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(canScroll);
        }

        if (null != action)
        {
            action(true);
        }
    }

    /// <summary>
    /// Points still needed by the level in progress, starting a level when none is (CAge.StartBuilding).
    /// A level reached through SetLevelupAge with nothing added yet already has its gauge, and
    /// StartBuilding would step past it, so the level is set one back for it to step forward to.
    /// </summary>
    private int GetRemainPoint(CAge age)
    {
        PlayData playData = SingletonMonoBehaviour<GameManager>.Instance._playData;

        if (null != age._building && playData._ageLevel >= 0 && playData._ageLevelAddedPoint == 0)
        {
            playData.SetAgeLevel(playData._ageLevel - 1);
        }

        return age.StartBuilding();
    }

    /// <summary>
    /// give points leave the score one flying point at a time, each carrying its share into the
    /// gauge; the last one, on landing, plays the gauge's full state when it is full.
    /// </summary>
    private IEnumerator FlyPointProc(CAge age, int give, int total)
    {
        int startAdded = SingletonMonoBehaviour<GameManager>.Instance._playData._ageLevelAddedPoint;
        int count = Mathf.Max(1, Mathf.Min(give / _pointPerFlying, _maxFlyingCount));
        Vector3 from = _scoreLabel.transform.position;

        _isFlying = true;
        for (int i = 1; i <= count; ++i)
        {
            int part = (int)((long)give * i / count);

            age.SetPoint(startAdded + part);
            SingletonMonoBehaviour<StageManager>.Instance.SetBonusPoint(total - part);

            SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.FLYINGPOINT).InitFlyingPoint(from, i == count);

            if (i < count)
            {
                yield return new WaitForSeconds(_flyingInterval);
            }
        }

        // The last flying point ends the flight when it lands (SetFlyingPointEnd).
        while (_isFlying)
        {
            yield return null;
        }
    }

    public void SetFlyingPointEnd()
    {
        _isFlying = false;
    }

    /// <summary>
    /// Waits for the full gauge's tap and for the structure that it builds.
    /// </summary>
    private IEnumerator WaitBuildProc()
    {
        SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);

        _isWaitBuildClick = true;
        while (_isWaitBuildClick || _isBuilding)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The tap on a full gauge (CBuilding.ClickComplete): the age's last level completes the age,
    /// any other level is built and the next one begins.
    /// </summary>
    public void SetBuildCompleteClick()
    {
        if (!_isWaitBuildClick)
            return;

        CAge age = SingletonMonoBehaviour<UIVillage>.Instance._currentAge;
        _isWaitBuildClick = false;
        _isBuilding = true;

        if (age.CheckAgeComplete())
        {
            age.AgeCompleteEnable();
        }
        else
        {
            age.SetLevelupAge();
            age.EnableObjectForBuildClick();
        }
    }

    public void SwitchGoodjob(bool value)
    {
        _goodjobObj.SetActive(value);
    }

    /// <summary>
    /// Keeps the god's-ray effects of the structure being built, to return them when it is done.
    /// </summary>
    public void SetGodsRay(CObject[] objs)
    {
        ReturnGodsRay();
        _godsRays = objs;
    }

    private void ReturnGodsRay()
    {
        if (null == _godsRays)
            return;

        for (int i = 0; i < _godsRays.Length; ++i)
        {
            _godsRays[i].ObjectOff();
        }
        _godsRays = null;
    }

    public void SetBuildCompleteText(string text)
    {
        _buildCompleteLabel.text = text;
        _buildCompleteLabel.enabled = true;
    }

    /// <summary>
    /// The end of a structure's (or the age's) build sequence.
    /// </summary>
    public void SetBuildStructureComplete()
    {
        SwitchGoodjob(false);
        _buildCompleteLabel.enabled = false;
        ReturnGodsRay();

        _isBuilding = false;
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
    }

    /// <summary>
    /// After EarlyPointProc filled the age's last structure: its tap completes the age (fireworks),
    /// the next age opens when there is one, and the lobby comes back.
    /// </summary>
    public IEnumerator EarlyPointAgeCompletePorc()
    {
        _isLevelUpPointProc = true;
        SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(false);

        yield return StartCoroutine(WaitBuildProc());

        _isAgeClearShare = true;
        yield return new WaitForSeconds(_fireWorksTime);
        _fireWorksSoundManager.Stop();

        _isAgeClear = false;

        if (SingletonMonoBehaviour<UIVillage>.Instance.IsNextAgeExist())
        {
            SingletonMonoBehaviour<UIVillage>.Instance.NextAge();

            // The village makes the new age current when its scroll ends.
            while (null == SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
            {
                yield return null;
            }

            // The new age was built locked: it is shown now, with nothing built yet.
            SingletonMonoBehaviour<UIVillage>.Instance._currentAge.CheckOnOffObj();
            SingletonMonoBehaviour<UIVillage>.Instance._currentAge.InitAge();
        }

        ReturnToLobby(false);
    }
    #endregion

    #region free points, share
    /// <summary>
    /// isCounting: the free points wait out their cooldown (SetFreeCoinDelay shows the time left);
    /// else they are ready when an ad is, and the button shows the "no ad" text otherwise.
    /// </summary>
    public void CheckFreeCoinTime(bool isCounting)
    {
        if (isCounting)
        {
            _isNoAdsLabel = false;
            SetAdsPointClick(false);
        }
        else if (SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady())
        {
            _isNoAdsLabel = false;
            _sb.Length = 0;
            _sb.AppendFormat("+{0:#,##0}", SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._freePointCountValue);
            _adsPointLabel.text = _sb.ToString();
            SetAdsPointClick(true);
        }
        else
        {
            _sb.Length = 0;
            _sb.Append(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(26));
            SetFreeCoinDelay(_sb, true);
        }
    }

    /// <summary>
    /// The button's text: the cooldown left, or with isNoAds the "no ad" message, when it takes no
    /// tap.
    /// </summary>
    public void SetFreeCoinDelay(StringBuilder sb, bool isNoAds)
    {
        _adsPointLabel.text = sb.ToString();

        if (isNoAds)
        {
            _isNoAdsLabel = true;
            _adCheckTime = Time.time;
            SetAdsPointClick(false);
        }
    }

    public void ChangeAdsPointNoAdsLabel()
    {
        if (_isNoAdsLabel)
        {
            _adsPointLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(26);
        }
    }

    public void OffAdsPointButton()
    {
        _adsPointButton.SetActive(false);
    }

    private void SetAdsPointClick(bool value)
    {
        _adsPointClick.SetActive(value);
    }

    public void SetShareIcon(bool value)
    {
        _shareIcon.SetActive(value);
    }

    /// <summary>
    /// The share reward's points, or those kept at a stop (already in StageManager._point), fly to the village.
    /// </summary>
    public IEnumerator ShareCoinProc()
    {
        SwitchPointObj(true);

        yield return StartCoroutine(EarlyPointProc(null, false));

        SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SetBrightColor();

        SwitchPointObj(false);

        if (_isAgeClear)
        {
            yield return StartCoroutine(EarlyPointAgeCompletePorc());
        }
    }
    #endregion

    #region balloon
    /// <summary>
    /// isOn: the balloon is out now; otherwise it comes after time seconds of play.
    /// </summary>
    public void SetBalloonOn(bool isOn, float time)
    {
        _isBalloonOn = isOn;
        _balloonTime = time;
    }

    /// <summary>
    /// A random item (0 hint, 1 undo, 2 shuffle), one or two of it; the next balloon comes after
    /// the delay again.
    /// </summary>
    public void ClickBalloon(string param)
    {
        if (!_isBalloonOn)
            return;

        _isBalloonOn = false;
        _balloonTime = SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._balloonDelayValue;

        SingletonMonoBehaviour<UIBalloonBonus>.Instance.Open(UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(1, 3));
    }
    #endregion
}
