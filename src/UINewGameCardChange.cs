/*
 * Runs a popup that abandons the current game and starts a new one in the other card mode,
 * swapping GAME_KIND.ONE and THREE. The switch is free when play data holds the card-switch item
 * and otherwise needs an ad that reports success; with the item and a winning streak, the player
 * first gets a yes/no popup, and yes resets the streak. StartNewGameCardChange flips the mode,
 * persists it, closes the popup and then either settles the points by coroutine or restarts at
 * once. _isNewGameCardChange marks that a switch started and is cleared on each Open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UINewGameCardChange : SingletonMonoBehaviour<UINewGameCardChange> {

	/// <summary>
	/// True from StartNewGameCardChange until the next Open or InitIsNewGameChange call; only this
	/// class can set it.
	/// </summary>
	public bool _isNewGameCardChange
	{
		get;
		private set;
	}

	public GameObject 	_popup;
	public UILabel		_content;
	public UILabel		_pointLabel;

	public UISprite 	_adIcon;
	public UIButtonClick _newGameAdBtn;
	public GameObject 	_noAdObj;
	public Transform 	_newGameLabelTr;

	private StringBuilder _sb = new StringBuilder();

	/// <summary>
	/// Index 0 centres the New Game label when the ad icon is hidden; index 1 moves it 35.1 to the
	/// right when the icon shows.
	/// </summary>
	private Vector3[] _newGameLabelPos = new Vector3[2] {new Vector3(0.0f, -3.8f, 0f), new Vector3(35.1f, -3.8f, 0f)};

	public void Open()
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(false);

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.POPUP);

		InitIsNewGameChange();

		SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.POPUP);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);

		_popup.SetActive(true);

        // Message 30 is filled with 3 when the current kind is ONE and 1 otherwise.
        _content.text = string.Format(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(30), SingletonMonoBehaviour<StageManager>.Instance._gameKind == GAME_KIND.ONE ? 3 : 1);

        // With the item no ad is needed, so the ad icon and no-ad notice are hidden; without it
        // the ad button or the no-ad object shows, depending on whether an ad is ready.
        if(SingletonMonoBehaviour<GameManager>.Instance._playData._isCardSwitchItem)
        {
            _noAdObj.SetActive(false);
            _adIcon.enabled = false;
            _newGameLabelTr.localPosition = _newGameLabelPos[0];
        }
        else
        {
            _adIcon.enabled = true;
            _newGameLabelTr.localPosition = _newGameLabelPos[1];

            if (SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady())
            {
                _newGameAdBtn.SetActive(true);
                _noAdObj.SetActive(false);
            }
            else
            {
                _newGameAdBtn.SetActive(false);
                _noAdObj.SetActive(true);
            }
        }
    }

	private void ClickNewGameCardChange(string param)
	{
        // Confirmation is asked only when there is both a streak and the item; message 78 is used
        // for a streak of exactly 1, and 76 with the count inserted for larger streaks.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint > 0 && SingletonMonoBehaviour<GameManager>.Instance._playData._isCardSwitchItem)
        {
			_sb.Length = 0;

			if(SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint == 1)
			{
				_sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(78), SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(28), SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(28));
			}
			else
			{
				_sb.AppendFormat(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(76), SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(28), SingletonMonoBehaviour<GameManager>.Instance._playData._winningStreakPoint, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(28));
			}

            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(44), _sb.ToString(), BUTTON_KIND.YESNO, ClickNewGameCardChangeWinningStrek, null, null);
        }
        else
        {
            // No streak or no item: continue with false, so the streak is left as it is.
            ClickNewGameCardChangeWinningStrek(false);
        }
    }

	/// <summary>
	/// value only decides the streak reset; the game is marked given up first, and the switch then
	/// proceeds directly with the item or from the ad callback on success.
	/// </summary>
	private void ClickNewGameCardChangeWinningStrek(bool value)
	{
        if(value)
        {
            SingletonMonoBehaviour<GameManager>.Instance._playData.InitWinningStreak();

            SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
        }

		SingletonMonoBehaviour<StageManager>.Instance.SetGameGiveUp(true);

        if (SingletonMonoBehaviour<GameManager>.Instance._playData._isCardSwitchItem)
        {
            StartNewGameCardChange();
        }
        else
        {
            SingletonMonoBehaviour<AdsManager>.Instance.ShowAds((result) =>
            {
                if (result == true)
                {
                    StartNewGameCardChange();
                }
            });
        }
    }

    private void StartNewGameCardChange()
	{
		// Increments GameManager's _doublePointCount and sets the flag before the swap; a kind
		// other than ONE or THREE stays unchanged.
		SingletonMonoBehaviour<GameManager>.Instance._doublePointCount++;

		_isNewGameCardChange = true;

		switch(SingletonMonoBehaviour<StageManager>.Instance._gameKind)
		{
		case GAME_KIND.ONE:
			SingletonMonoBehaviour<StageManager>.Instance._gameKind = GAME_KIND.THREE;
			break;
		case GAME_KIND.THREE:
			SingletonMonoBehaviour<StageManager>.Instance._gameKind = GAME_KIND.ONE;
			break;
		}

		SingletonMonoBehaviour<IngameUIController>.Instance.SetGameModeInfo();

		SingletonMonoBehaviour<GameManager>.Instance._playData.SetGameKind(SingletonMonoBehaviour<StageManager>.Instance._gameKind);

		SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);

		// The popup closes before the points are handled. If the age is cleared, a point above the
		// best score is saved as the new best; otherwise a positive point runs EarlyPointProc on
		// this object with StartNewGameCardChangeAction as its callback, and a point of 0 restarts
		// at once.
		Close(string.Empty);

        if(SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge())
        {
            if (SingletonMonoBehaviour<GameManager>.Instance._playData._bestScore < SingletonMonoBehaviour<StageManager>.Instance._point)
            {
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetBestScore(SingletonMonoBehaviour<StageManager>.Instance._point);

                SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
            }

            StartNewGameCardChangeAction(true);
        }
        else if(SingletonMonoBehaviour<StageManager>.Instance._point > 0)
        {
            StartCoroutine(SingletonMonoBehaviour<IngameUIController>.Instance.EarlyPointProc(StartNewGameCardChangeAction, false));
        }
        else
        {
            StartNewGameCardChangeAction(true);
        }
	}

	/// <summary>
	/// Brightens the current age, then plays the age-complete coroutine when IngameUIController
	/// reports an age clear, or restarts the cards otherwise.
	/// </summary>
	private void StartNewGameCardChangeAction(bool value)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SetBrightColor();

        if (SingletonMonoBehaviour<IngameUIController>.Instance._isAgeClear)
        {
            StartCoroutine(SingletonMonoBehaviour<IngameUIController>.Instance.EarlyPointAgeCompletePorc());
        }
        else
        {
            SingletonMonoBehaviour<CardManager>.Instance.ReStart();
        }
    }

	public void InitIsNewGameChange()
	{
		_isNewGameCardChange = false;
	}

    private void CloseFunc(bool value)
    {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.PLAY);

        _popup.SetActive(false);

        if (null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
            SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);
    }

    /// <summary>
    /// Status returns to PLAY rather than to the status before Open; like CloseFunc it restores
    /// particles, and it also calls DeleteCloseFunc.
    /// </summary>
    private void Close(string param)
	{
		SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.PLAY);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();

		_popup.SetActive(false);

		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);
    }
}
