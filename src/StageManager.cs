/*
 * Runs the scene's game-state machine from Update, which switches on _gameStatus. PREPLAY runs
 * Init, and Init moves the status to LOBBY. In LOBBY, a click that misses the UI layer starts a
 * game. PLAY counts whole seconds of game time, and RESULT opens the result screen before moving
 * to END. The class also holds the score, a free-coin countdown ticked in LOBBY and SHOP, share
 * and ad rewards, a camera shake, and a share screenshot rendered by two cameras. It calls many
 * other singletons directly.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;

public class StageManager : SingletonMonoBehaviour<StageManager>
{
	private Ray 					_ray;
	private RaycastHit 				_hit;
	private Vector3					_mousePosition;

	private StringBuilder 			_sb = new StringBuilder();

	/// <summary>
	/// Update reads _gameStatus, then copies it into _preGameStatus at the end. So during Update,
	/// _preGameStatus holds the previous frame's status.
	/// </summary>
	public GAME_STATUS				_gameStatus {get; private set;}
	public GAME_STATUS				_preGameStatus {get; private set;}

	private bool					_isPause;

	public bool						_isAdShow = false;

	//Camera
	public Camera 					_mainCamera {get; private set;}
	public Camera 					_particleCamera {get; private set;}
	public Camera 					_shareCamera {get; private set;}
    public Camera 					_shareCamera2 {get; private set;}

	//Game Info
	public int						_coin {get; private set;}

	public bool						_isGameOver {get; private set;}
	public bool						_isFacebookClick {get; set;}

	public bool						_isCoinTimeCheck {get; private set;}
	public TimeSpan					_coinCheckTimeSpan {get; private set;}

	/// <summary>
	/// Share counter. ClickShareProc raises it, and InitShareClick resets it to 0. When focus
	/// returns with the value at 1, OnApplicationFocus raises it to 2 and tries the share reward,
	/// so the reward is tried once per share.
	/// </summary>
	public int						_isShareClick {get; private set;}

	private float 					_timeTime;
	private float					_coinFs = 0.0f;

	/// <summary>
	/// UTC tick count at which the free coin becomes available, copied from play data by
	/// CheckFreeCoinCharge.
	/// </summary>
	private long					_freeCoinEndTime = 0;

	/// <summary>
	/// Set by a shake requested with dontStop. While it is set, MainCameraShaking ignores new
	/// requests until that shake ends.
	/// </summary>
	private bool					_isDontStop = false;

	private IEnumerator				_camShaking;
	private Vector3 				_originalMainCamPos;

	public float					_gameTime {get; private set;}

	public GAME_KIND 				_gameKind;

	public GameSaveData				_gameSaveData {get; private set;}

	public int						_point {get; private set;}

	/// <summary>
	/// Collects seconds during PLAY. Each full second moves into _gameTime.
	/// </summary>
	private float					_timeCheckFs = 0.0f;

	public bool						_gameGiveUp {get; private set;}

	private bool					_canGameSave;

	private TimeSpan 				_span;

	/// <summary>
	/// Without the GameManager object, this loads "Init" and returns before base.Awake, so this
	/// instance never registers and no save data is created.
	/// </summary>
	protected override void Awake() 
	{
		// シーン遷移繰り返す問題の対応
		if(null == GameObject.Find("GameManager"))
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Init");
			return;
		}

		base.Awake();
		_gameSaveData = new GameSaveData();
	}

	private void Start() 
	{
		// The fade colour depends on language: index 0 for Japanese, index 1 for any other
		// language.
		switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
		{
		case LANGUAGE.JPN:
			SingletonMonoBehaviour<GameManager>.Instance.FadeIn(1.0f, SingletonMonoBehaviour<GameManager>.Instance._fadeColor[0]);
			break;
		default:
			SingletonMonoBehaviour<GameManager>.Instance.FadeIn(1.0f, SingletonMonoBehaviour<GameManager>.Instance._fadeColor[1]);
			break;
		}
	}

    public bool 					_screenShotComplete {get; private set;}

    public UITexture				_screenShot;

    public UISprite					_directSpr;
 	private string[]				_directSprNames = {"Direct_df", "Direct_ja"};

    public int						rectx = 0;
    public int 						recty = 0;

	/// <summary>
	/// Called every Update while the status is PREPLAY. It sets LOBBY early, so it runs once per
	/// entry into PREPLAY. The object lookups use exact names, and each must exist in the scene.
	/// </summary>
	private void Init()
	{
		SingletonMonoBehaviour<PosManager>.Instance.Init();

		_mainCamera 		= GameObject.Find("MainCamera").GetComponent<Camera>();
		_particleCamera 	= GameObject.Find("ParticleCamera").GetComponent<Camera>();
		_shareCamera		= GameObject.Find("ShareCam").GetComponent<Camera>();
		_shareCamera2		= GameObject.Find("ShareCam2").GetComponent<Camera>();

		SingletonMonoBehaviour<IngameUIController>.Instance.Init();

		SetGameStatus(GAME_STATUS.LOBBY);

		SingletonMonoBehaviour<GameManager>.Instance._canAdmob = false;
		// Ads stay disabled until the sign-in callback fires. The callback enables them whatever
		// result value it receives.
		SingletonMonoBehaviour<SocialManager>.Instance.SignIn((bool value)=>{
			SingletonMonoBehaviour<GameManager>.Instance._canAdmob = true;
		});

		SingletonMonoBehaviour<GameManager>.Instance.SetCanClick(true);

		SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(true);

		// A null result means there is no saved game in progress. LoadAgeObj then receives true.
		_gameSaveData = _gameSaveData.LoadGamePlayData();

		LoadAgeObj(null == _gameSaveData);		

		if(null != _gameSaveData)
		{
			SingletonMonoBehaviour<IngameUIController>.Instance.InitScore();
			SingletonMonoBehaviour<IngameUIController>.Instance.InitTime();
			SingletonMonoBehaviour<IngameUIController>.Instance.SetBalloonOn(_gameSaveData._isBalloonOn, _gameSaveData._balloonDelay);

			_gameKind = _gameSaveData._gameKind;

			SingletonMonoBehaviour<IngameUIController>.Instance.SetGameModeInfo();

			// SetUndoScore replaces _point rather than adding, so the restored score is exact.
			SetUndoScore(_gameSaveData._score);

			_gameTime = _gameSaveData._gameTime;

			SingletonMonoBehaviour<CardManager>.Instance.LoadPreSavedGame();

			SingletonMonoBehaviour<UIDaily>.Instance.Open();
		}
		else
		{
			// There is no saved game, so a fresh save object is created for later focus-loss
			// saves.
			_gameSaveData = new GameSaveData();

			if(!SingletonMonoBehaviour<GameManager>.Instance._isNoticeShow)
			{
				SingletonMonoBehaviour<UINotice>.Instance.OpenPopup();
			}

			if(SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint >= 2)
			{
				SingletonMonoBehaviour<CardManager>.Instance.SwitchWinningCount(true, true);
			}
		}


		CheckFreeCoinCharge();
	}

	public void SetGameGiveUp(bool value)
	{
		_gameGiveUp = value;
	}

	public void CanSaveGame(bool value)
	{
		_canGameSave = value;
	}

	private void LoadAgeObj(bool checkUpdate)
	{
		SingletonMonoBehaviour<UIVillage>.Instance.Init(checkUpdate);
	}

	public void OpenClickGameMode()
	{
		if(_gameKind == GAME_KIND.THREE)
		{
			// Only GAME_KIND.THREE reaches the mode choice here. Other kinds do nothing.
			ClickGameMode(String.Empty);
		}

	}
		
	private void ClickGameMode(string param)
	{
		// DoublePointCheck is evaluated last, so the shared counter resets only when an ad is
		// ready and the score is positive.
		if(SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady() && _point > 0 && DoublePointCheck())
		{
			SingletonMonoBehaviour<UIDoublePointChance>.Instance.Open(DoubleCoinAction);
		}
		else
		{
			SingletonMonoBehaviour<UINewGameCardChange>.Instance.Open();
		}
	}

	private void DoubleCoinAction(bool value)
	{
		SingletonMonoBehaviour<UINewGameCardChange>.Instance.Open();
	}

	/// <summary>
	/// Consumes the counter. For example, a count of 3 returns true and leaves 0, while a count of
	/// 2 returns false and is unchanged.
	/// </summary>
	public bool DoublePointCheck()
	{
		if(SingletonMonoBehaviour<GameManager>.Instance._doublePointCount >= 3)
		{
			SingletonMonoBehaviour<GameManager>.Instance._doublePointCount = 0;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Resets the sub-second accumulator and the score. _gameTime is left as is, and SetStartTime
	/// sets it.
	/// </summary>
	private void GameStart(bool value)
	{
		SingletonMonoBehaviour<CardManager>.Instance.GameStart(false);

		_timeCheckFs = 0.0f;
		_point = 0;

		SetGameStatus(GAME_STATUS.PLAY);
	}

	private void Update() 
	{
		// Cached for CoinTime, which compares it with _coinFs.
		_timeTime = Time.time;
		switch(_gameStatus)
		{
		case GAME_STATUS.PREPLAY:
			Init();
			break;
		case GAME_STATUS.LOBBY:
			if(Input.GetMouseButtonDown(0))
			{
				if(!SingletonMonoBehaviour<GameManager>.Instance.CAN_CLICK)
					return;
				
				if(SingletonMonoBehaviour<IngameUIController>.Instance._isLevelUpPointProc)
					return;

				// A press on the first lobby frame after any other status does nothing.
				if(_preGameStatus != GAME_STATUS.LOBBY)
					return;
				
				_ray = SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.ScreenPointToRay (Input.mousePosition);
				// A hit on the UI layer means the press landed on UI, so no game starts.
				if(Physics.Raycast (_ray, out _hit, Mathf.Infinity, 1 << SingletonMonoBehaviour<LayerManager>.Instance._uiLayer))
				{
					return;
				}
				else
				{
					if(SingletonMonoBehaviour<MessagePopupManager>.Instance._isMessagePopup)					
						return;

					// Once the age is cleared, the first start saves the message flag, switches to
					// MESSAGE and starts the game from the popup's callback. Later starts go
					// straight to GameStart.
					if(SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge())
					{
						if(SingletonMonoBehaviour<GameManager>.Instance._playData._isScoreMessagePopup)
						{
							GameStart(true);
						}
						else
						{
							SingletonMonoBehaviour<GameManager>.Instance._playData.SetBestScoreMessagePopup(true);
							SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
							SetGameStatus(GAME_STATUS.MESSAGE);
							SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(42), SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(57), BUTTON_KIND.OK, null, null, GameStart);
						}
					}
					else
					{
						GameStart(true);
					}
				}
			}

			CoinTime();
			break;
		case GAME_STATUS.SHOP:
			CoinTime();
			break;
		case GAME_STATUS.PLAY:

			// The clock stops while the game is given up or the cards are shuffling.
			if(!_gameGiveUp && !SingletonMonoBehaviour<CardManager>.Instance._isCardShuffle)
			{
				_timeCheckFs += Time.deltaTime;
				if(_timeCheckFs >= 1.0f)
				{
					// This adds the collected time, then takes back the remainder, for a net gain
					// of exactly one second. Example: fs 1.03 gives _gameTime +1.03, then fs 0.03
					// and _gameTime −0.03, so the net is +1 with 0.03 carried.
					_gameTime +=_timeCheckFs;
					_timeCheckFs -= 1.0f;
					_gameTime -= _timeCheckFs;

					SingletonMonoBehaviour<IngameUIController>.Instance.SetTime(_gameTime);
				}
			}
			break;
		case GAME_STATUS.PAUSE:
			break;
		// RESULT lasts a single frame: the result UI opens once and the status becomes END.
		case GAME_STATUS.RESULT:
			SingletonMonoBehaviour<IngameUIController>.Instance.OpenResult();
			SetGameStatus(GAME_STATUS.END);
			break;
		case GAME_STATUS.END:
			break;
		}		

		_preGameStatus = _gameStatus;

	}

	public void CheckFreeCoinCharge()
	{
		// A delay of 0 means the coin is available now. If an ad is ready, the free-coin button
		// shows; otherwise message 26 is displayed.
		if(SingletonMonoBehaviour<GameManager>.Instance._playData._freeCoinDelay == 0)
		{
			_isCoinTimeCheck = false;

			if(SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady())
			{
				SingletonMonoBehaviour<IngameUIController>.Instance.CheckFreeCoinTime(false);
			}
			else
			{
				_sb.Length = 0;
				_sb.Append(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(26));

				SingletonMonoBehaviour<IngameUIController>.Instance.SetFreeCoinDelay(_sb, true);
			}


		}
		else
		{
			_freeCoinEndTime = SingletonMonoBehaviour<GameManager>.Instance._playData._freeCoinDelay;

			_isCoinTimeCheck = true;
			// Set one second back so CoinTime updates the countdown on the next LOBBY or SHOP
			// frame.
			_coinFs = Time.time - 1.0f;

			SingletonMonoBehaviour<IngameUIController>.Instance.CheckFreeCoinTime(true);
		}
	}

	private void CoinTime()
	{
		if(_isCoinTimeCheck)
		{
			// The check runs once per second of Time.time, so the countdown only advances while
			// Update is in LOBBY or SHOP.
			if(_timeTime - _coinFs >= 1.0f)
			{
				// Remaining time is the end ticks minus the current UTC ticks. At an hour or more
				// it shows hours:minutes, for example 1h 5m 30s gives "01:05". Below an hour it
				// shows minutes:seconds, for example 4m 9s gives "04:09".
				_coinCheckTimeSpan = new TimeSpan(_freeCoinEndTime - SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks);

				_sb.Length = 0;

				if(_coinCheckTimeSpan.TotalHours >= 1)
				{
					_sb.AppendFormat("{0:00}:{1:00}", _coinCheckTimeSpan.Hours, _coinCheckTimeSpan.Minutes);
				}
				else
				{
					_sb.AppendFormat("{0:00}:{1:00}", _coinCheckTimeSpan.Minutes, _coinCheckTimeSpan.Seconds);
				}	

				SingletonMonoBehaviour<IngameUIController>.Instance.SetFreeCoinDelay(_sb, false);

				// A remaining value of one tick or less, including negative, ends the countdown.
				// The stored delay is then cleared to 0 and saved.
				if(_coinCheckTimeSpan.Ticks <= 1)
				{
					_isCoinTimeCheck = false;

					SingletonMonoBehaviour<IngameUIController>.Instance.CheckFreeCoinTime(false);
					SingletonMonoBehaviour<GameManager>.Instance._playData.SetFreeCoinDelay(0);
					SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
				}

				_coinFs = _timeTime;
			}
		}

	}

	public void SetStartTime(float time = 0f)
	{
		_gameTime = time;
	}

	/// <summary>
	/// Adds to the score and clamps it at zero. For example, 5 plus −8 gives 0. SetBonusPoint and
	/// SetUndoScore replace the value instead.
	/// </summary>
	public void SetScore(int point)
	{
		_point += point;
		_point = Mathf.Max(_point, 0);

		SingletonMonoBehaviour<IngameUIController>.Instance.SetScore(_point);
	}

	public void SetBonusPoint(int point)
	{
		_point = point;
		SingletonMonoBehaviour<IngameUIController>.Instance.SetScore(_point);
	}

	public void SetUndoScore(int point = 0)
	{
		_point = point;
		SingletonMonoBehaviour<IngameUIController>.Instance.SetScore(_point);
	}

	/// <summary>
	/// After the first call, further calls do nothing until Continue clears _isGameOver. The shake
	/// is marked dontStop, so other shakes cannot cut it off.
	/// </summary>
	public void GameOver()
	{
		if(_isGameOver)
			return;

		MainCameraShaking(0.15f, 0.2f, 1.0f, true);

		_isGameOver = true; 
		SetGameStatus(GAME_STATUS.RESULT);
	}

	public void Continue()
	{
		_isGameOver = false;
	}

	public void CheckReview()
	{
		// Every third call resets the counter and calls UIReview.Open, which itself returns early
		// when already rated.
		SingletonMonoBehaviour<GameManager>.Instance._reviewCount++;

		if(SingletonMonoBehaviour<GameManager>.Instance._reviewCount >= 3)
		{
			SingletonMonoBehaviour<GameManager>.Instance._reviewCount = 0;
			SingletonMonoBehaviour<UIReview>.Instance.Open();
		}
	}

	public void SetGameStatus(GAME_STATUS status)
	{
		_gameStatus = status;
	}

	/// <summary>
	/// Pausing sets time scale 0. Unpausing sets PLAY whatever the status was before the pause.
	/// </summary>
	public void SetPause(bool value)
	{
		_isPause = value;

		if(_isPause)
		{
			_gameStatus = GAME_STATUS.PAUSE;

			SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPausePopup(true);
			SingletonMonoBehaviour<IngameUIController>.Instance.CheckDirection();
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.POPUP);
			SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(0.0f);
		}
		else
		{
			_gameStatus = GAME_STATUS.PLAY;
			SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPausePopup(false);
			SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1.0f);
		}
	}

	public void ClosePause(bool value)
	{
		SetPause(false);
	}

	private void OnApplicationFocus(bool value)
	{
		// Focus lost during PLAY or PAUSE saves the game, but only after CanSaveGame(true).
		if(!value)
		{
			switch(_gameStatus)
			{
			case GAME_STATUS.PLAY:
			case GAME_STATUS.PAUSE:
				if(_canGameSave)
				{
					_gameSaveData.SaveGamePlayData();
				}
				break;
			}
		}
		else
		{
			switch(_gameStatus)
			{
			case GAME_STATUS.PREPLAY:
			case GAME_STATUS.RESULT:
				break;
			default:				
				// When focus returns, a full banner shows unless this class's _isAdShow is set or
				// ads are disabled. If AdsManager just showed an ad, its flag is cleared instead
				// and no banner shows.
				if(!_isAdShow && SingletonMonoBehaviour<GameManager>.Instance._canAdmob)
				{
					if(!SingletonMonoBehaviour<AdsManager>.Instance._isAdShow)
					{
						SingletonMonoBehaviour<AdmobManager>.Instance.SetFullBanner(true);
					}
					else
					{
						SingletonMonoBehaviour<AdsManager>.Instance._isAdShow = false;
					}
				}
				break;
			}

			if(_isShareClick == 1)
			{
				_isShareClick++;

				if(CheckShareCoin())
				{
					// Started by name, so ShareCoinProc must keep this exact name.
					StartCoroutine("ShareCoinProc");
				}
			}
		}
	}

	public void InitShareClick()
	{
		_isShareClick = 0;
	}

	/// <summary>
	/// Returns false while the age is cleared. A stored delay of 0 counts as never shared.
	/// Otherwise it returns false until current UTC passes the stored tick count.
	/// </summary>
	public bool CheckShareCoin()
	{
		if(SingletonMonoBehaviour<IngameUIController>.Instance._isAgeClear)
			return false;
		
		if(SingletonMonoBehaviour<GameManager>.Instance._playData._shareCoinDelay != 0)
		{
			_span = new TimeSpan(SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks - SingletonMonoBehaviour<GameManager>.Instance._playData._shareCoinDelay);

			if(_span.Ticks < 0)
			{
				return false;
			}
		}

		return true;
	}


	private IEnumerator ShareCoinProc()
	{
		if(SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge())				
			yield break;
		
		yield return null;
		// The next share reward becomes available one day after now, in UTC ticks.
		SingletonMonoBehaviour<GameManager>.Instance._playData.SetShareCoinDelay(SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().AddDays(1.0f).Ticks);

		SingletonMonoBehaviour<IngameUIController>.Instance.SetShareIcon(false);
		// SetBonusPoint replaces the score with the share amount rather than adding it.
		SetBonusPoint(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._shareCoinCount); 

		SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();


		_sb.Length = 0;
		_sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(12), SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._shareCoinCount);
		SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(42), _sb.ToString(), BUTTON_KIND.OK, null, null, ShareRewardOk);
	}

	private void ShareRewardOk(bool value)
	{
		StartCoroutine(SingletonMonoBehaviour<IngameUIController>.Instance.ShareCoinProc());
	}

	private void ClickPause(string param)
	{
		SetPause(true);
		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(ClosePause);
	}

	private void ClickFacebook(string param)
	{
		_isFacebookClick = true;
		Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance.STICKYHANDS_FACEBOOK_URL);
	}

	private IEnumerator FacebookLikeReward()
	{
		yield return null;
		SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(42), string.Format(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(12), 1000), BUTTON_KIND.OK);
	}

	private void ClickReview(string param)
	{
		Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance._marketUrl);
	}


	/// <summary>
	/// Both share cameras toggle together. Their heights depend on whether the banner has been
	/// removed.
	/// </summary>
	public void SwitchShareCamera(bool value)
	{
		_shareCamera.enabled = value;
		_shareCamera2.enabled = value;

		if(value)
		{
			if(SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
			{
				_shareCamera.transform.localPosition = new Vector3(40.1f, 0.541f, -1.122f);
				_shareCamera2.transform.localPosition = new Vector3(0.0f, 1.1f, -3.14f);
			}
			else
			{
				_shareCamera.transform.localPosition = new Vector3(40.1f, 0.362f, -1.122f);
				_shareCamera2.transform.localPosition = new Vector3(0.0f, 0.75f, -3.14f);
			}
		}
	}

	public void CaptureScreen()
	{
		// Cleared here; RenderToTexture sets it again one frame after the texture is replaced.
		_screenShotComplete = false;

		StartCoroutine(RenderToTexture(SingletonMonoBehaviour<IngameUIController>.Instance._uiRoots.manualWidth, SingletonMonoBehaviour<IngameUIController>.Instance._uiRoots.manualHeight, _screenShot));
	}

    public int 						renderx = 720;
    public int 						rendery = 720;

    /// <summary>
    /// Hides game buttons, places the language-specific sprite, then waits for end of frame before
    /// rendering. The render size always comes from the renderx and rendery fields.
    /// </summary>
    IEnumerator RenderToTexture (int renderSizeX, int renderSizeY, UITexture uitextureForSave) {
    	SingletonMonoBehaviour<IngameUIController>.Instance.SwitchGameButtons(false, true);

    	switch(SingletonMonoBehaviour<MessageManager>.Instance._language)
    	{
    	case LANGUAGE.JPN:
    		_directSpr.spriteName = _directSprNames[1];
    		break;
    	default:
    		_directSpr.spriteName = _directSprNames[0];
    		break;
    	}

    	_directSpr.MakePixelPerfect();
    	if(SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
    	{
    		_directSpr.transform.localPosition = new Vector3(-25300.0f, 250.0f, -1370.0f);
    	}
    	else
    	{
			_directSpr.transform.localPosition = new Vector3(-25300.0f, 50.0f, -1370.0f);
    	}
		_directSpr.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);

        yield return new WaitForEndOfFrame();

        renderSizeX = renderx;
        renderSizeY = rendery;
        int targetWidth = uitextureForSave.width;
        int targetHeight = uitextureForSave.height;
        // Both share cameras render into one shared texture with a 24-bit depth buffer, layered in
        // call order.
        RenderTexture rt = new RenderTexture(renderSizeX, renderSizeY, 24);
        Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);
        _shareCamera.targetTexture = rt;
        _shareCamera2.targetTexture = rt;
        _shareCamera.Render();
        _shareCamera2.Render();
        RenderTexture.active = rt;
        // Copies from the active render texture, starting at (rectx, recty), into the screenshot's
        // origin. The UITexture's previous texture is destroyed before being replaced.
        screenShot.ReadPixels(new Rect(rectx, recty, renderSizeX, renderSizeY), 0,0);
        screenShot.Apply();
        Destroy(uitextureForSave.mainTexture);
        uitextureForSave.mainTexture = screenShot;
        RenderTexture.active = null;
        _shareCamera.targetTexture = null;
        _shareCamera2.targetTexture = null;
        // The render texture is destroyed only after the cameras and the active target are
        // detached from it.
        Destroy(rt);

        yield return null;

        _screenShotComplete = true;
    }

	private void ClickShare(string param)
	{
		StartCoroutine("ClickShareProc");
	}

	/// <summary>
	/// Waits for the screenshot to finish, counts the share for OnApplicationFocus, then picks the
	/// text for an age-clear share or a normal share.
	/// </summary>
	private IEnumerator ClickShareProc()
	{
		yield return StartCoroutine(RenderToTexture(SingletonMonoBehaviour<IngameUIController>.Instance._uiRoots.manualWidth, SingletonMonoBehaviour<IngameUIController>.Instance._uiRoots.manualHeight, _screenShot));

		_isShareClick++;

		string contents = string.Empty;
		string title = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(71);
		string hashTag = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(73);

		if(SingletonMonoBehaviour<IngameUIController>.Instance._isAgeClearShare)
		{
			contents = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(74);
		}
		else
		{
			contents = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(72);
		}


		SingletonMonoBehaviour<GeneralShare>.Instance.shareImageWithText(title, string.Format("{0}\n{1}\n{2}", contents, SingletonMonoBehaviour<GameManager>.Instance._marketUrl, hashTag), (Texture2D)_screenShot.mainTexture);
	}

	private void ClickRanking(string param)
	{
		SingletonMonoBehaviour<SocialManager>.Instance.ShowLeaderBoard();
	}	

	private void ClickAchieve(string param)
	{
		SingletonMonoBehaviour<SocialManager>.Instance.ShowAchivement();
	}	

	private void ClickShop(string param)
	{
		SingletonMonoBehaviour<UIShop>.Instance.Open(string.Empty);
	}

	private void ClickAdsPoint(string param)
	{
		// The reward and its popup depend on the ad result. The free-coin delay of _freePointTime
		// minutes is set either way, and CheckFreeCoinCharge then restarts the countdown.
		SingletonMonoBehaviour<AdsManager>.Instance.ShowAds((bool value)=>{

			if(value)
			{
				SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(42), string.Format(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(12), SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._freePointCountValue), BUTTON_KIND.OK, null, null, ClickAdsPointOk);
				SetBonusPoint(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._freePointCountValue);
			}


			SingletonMonoBehaviour<GameManager>.Instance._playData.SetFreeCoinDelay(SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().AddMinutes(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._freePointTime).Ticks);
			SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
			CheckFreeCoinCharge();

			SingletonMonoBehaviour<AdjustManager>.Instance.SendEvent(ADJUST_EVENT.ADS_POINT);
		});
	}

	private void ClickAdsPointOk(bool value)
	{
		SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPointObj(true);
		// Runs the point animation, which calls AdsPointProcAction when done.
		StartCoroutine(SingletonMonoBehaviour<IngameUIController>.Instance.EarlyPointProc(AdsPointProcAction, false));
	}

	private void AdsPointProcAction(bool value)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
		{
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SetBrightColor();
		}

		SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPointObj(false);

		if(SingletonMonoBehaviour<IngameUIController>.Instance._isAgeClear)
		{
			StartCoroutine(SingletonMonoBehaviour<IngameUIController>.Instance.EarlyPointAgeCompletePorc());
		}
	}

	/// <summary>
	/// A new shake stops any running shake unless the running one was marked dontStop.
	/// </summary>
	public void MainCameraShaking(float time, float shakeAmount, float decreaseFactor, bool dontStop = false)
	{
		if(_isDontStop)
			return;

		if(dontStop)
		{
			_isDontStop = true;
		}

		if(null != _camShaking)
		{
			StopCoroutine(_camShaking);
		}
		_camShaking = CamShake(time, shakeAmount, decreaseFactor);
		StartCoroutine(_camShaking);
	}

	private IEnumerator CamShake(float time, float shakeAmount, float decreaseFactor)
	{
		Transform camTr = _mainCamera.transform;

		while(time > 0)
		{
			camTr.localPosition = _originalMainCamPos + UnityEngine.Random.insideUnitSphere * shakeAmount;

			// Uses unscaled time, so shakes still run while the pause holds time scale at 0. For
			// example, time 0.15 with factor 1 lasts about 0.15 seconds.
			time -= Time.unscaledDeltaTime * decreaseFactor;

			yield return null;
		}

		// Resets the camera to _originalMainCamPos and clears the handles, so a later shake can
		// start.
		camTr.localPosition = _originalMainCamPos;
		_camShaking = null;

		_isDontStop = false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
