/*
 * Drives a settings popup for music and sound-effect toggles, display language and card side.
 * Opening it switches off the current age's particles, registers CloseFunc with
 * MessagePopupManager and repaints three displays from state held elsewhere: the sound flags on
 * GameManager, the language on MessageManager and the card position in GameManager's play data.
 * The click handlers change that shared state, then call the same Check methods so the popup stays
 * in step with it. Closing goes through either Close, which calls DeleteCloseFunc itself, or
 * CloseFunc, the callback handed to MessagePopupManager; both turn the particles back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfig : SingletonMonoBehaviour<UIConfig> {

	public GameObject 	_popup;
	public UISprite		_bgmSprite;
	public UISprite		_effectSprite;
    public UILabel      _languagelabel;
    public ReplaceWordForLanguage _titleReplace;
    public ReplaceWordForLanguage _winningStreakPointReplace;

	public UILabel		_directionLabel;

    /// <summary>
    /// Index 0 (a blue) marks a sound channel that is on and index 1 (a gray) one that is off;
    /// CheckSound picks between them for each button.
    /// </summary>
    private Color[] _soundBtnColors = new Color[2]{new Color(0.121f, 0.6f, 0.823f, 1), new Color(0.56f, 0.56f, 0.56f, 1)};

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Particles go off before the popup shows, and the three Check calls run after it is active,
	/// so each opening reflects the current sound, language and direction state rather than what
	/// was shown last time.
	/// </summary>
	private void Open(string param)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(false);

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.POPUP);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
		_popup.SetActive(true);

		CheckSound();
        CheckLanguage();
		CheckDirection();
	}

	/// <summary>
	/// Callback registered in Open and handed a bool by MessagePopupManager, which this method
	/// ignores; unlike Close it does not call DeleteCloseFunc.
	/// </summary>
	private void CloseFunc(bool value)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		_popup.SetActive(false);
	}

	/// <summary>
	/// Button-driven close path: besides restoring particles and hiding the popup, it calls
	/// DeleteCloseFunc to undo the AddCloseFunc made in Open.
	/// </summary>
	private void Close(string param)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
		_popup.SetActive(false);
	}

	/// <summary>
	/// Flips the stored music flag, applies the new value to SoundManager and repaints the button,
	/// so pressing twice returns both the flag and the colour to where they started.
	/// </summary>
	private void ClickBgm(string param)
	{
		SingletonMonoBehaviour<GameManager>.Instance.isBgm = !SingletonMonoBehaviour<GameManager>.Instance.isBgm;

		SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(SingletonMonoBehaviour<GameManager>.Instance.isBgm);

		CheckSound();
	}

	/// <summary>
	/// Same toggle pattern as ClickBgm, applied to the effects flag and SoundManager's effect
	/// channel.
	/// </summary>
	private void ClickEffect(string param)
	{
		SingletonMonoBehaviour<GameManager>.Instance.isEffect = !SingletonMonoBehaviour<GameManager>.Instance.isEffect;

		SingletonMonoBehaviour<SoundManager>.Instance.SwitchEffect(SingletonMonoBehaviour<GameManager>.Instance.isEffect);

		CheckSound();
	}

	private void CheckSound()
	{
		if(SingletonMonoBehaviour<GameManager>.Instance.isBgm)
		{
			_bgmSprite.color = _soundBtnColors[0];
		}
		else
		{
			_bgmSprite.color = _soundBtnColors[1];
		}

		if(SingletonMonoBehaviour<GameManager>.Instance.isEffect)
		{
			_effectSprite.color = _soundBtnColors[0];
		}
		else
		{
			_effectSprite.color = _soundBtnColors[1];
		}
	}

	/// <summary>
	/// Message 69 labels the LEFT position and 70 RIGHT; a position outside these two cases leaves
	/// the label text as it was.
	/// </summary>
	private void CheckDirection()
	{
		switch(SingletonMonoBehaviour<GameManager>.Instance._playData._cardPos)
		{
		case CARD_POS.LEFT:
			_directionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(69);
			break;
		case CARD_POS.RIGHT:
			_directionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(70);
			break;
		}
	}

    /// <summary>
    /// Besides setting the label, this writes the current language back to the encrypted "language"
    /// preference as a SystemLanguage value on every opening. Any language other than the three
    /// listed is both stored and shown as English.
    /// </summary>
    private void CheckLanguage()
    {
        switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.Korean);
                _languagelabel.text = "한국어";
                break;
            case LANGUAGE.ENG:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.English);
                _languagelabel.text = "ENGLISH";
                break;
            case LANGUAGE.JPN:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.Japanese);
                _languagelabel.text = "日本語";
                break;
            default:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.English);
                _languagelabel.text = "ENGLISH";
                break;
        }
    }

    /// <summary>
    /// Cycles forward KOR to ENG to JPN and back to KOR; for example from ENG it stores
    /// SystemLanguage.Japanese and shows the Japanese name. A current language outside these three
    /// stores nothing here, yet the refresh steps below still run.
    /// </summary>
    private void ClickLanguageRight(string param)
    {
        switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.English);
                _languagelabel.text = "ENGLISH";
                break;
            case LANGUAGE.ENG:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.Japanese);
                _languagelabel.text = "日本語";
                break;
            case LANGUAGE.JPN:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.Korean);
                _languagelabel.text = "한국어";
                break;
        }

        // The choice is written to the preference before SetLanguage, which takes no argument; the
        // culture and each dependent label, font and popup are then refreshed, and the direction
        // text is set again here and in the in-game UI because its messages come from
        // MessageManager.
        SingletonMonoBehaviour<MessageManager>.Instance.SetLanguage();

		SingletonMonoBehaviour<GameManager>.Instance.SetCurrentCulture();

        SingletonMonoBehaviour<IngameUIController>.Instance.RefreshLabels();
        SingletonMonoBehaviour<UIVillage>.Instance.ChangeVillageLanguage();

        SingletonMonoBehaviour<IngameUIController>.Instance.ChangeAdsPointNoAdsLabel();

        _titleReplace.Refresh();
        _winningStreakPointReplace.Refresh();

        SingletonMonoBehaviour<FontChangeManager>.Instance.Refresh();
        SingletonMonoBehaviour<MessagePopupManager>.Instance.Refresh();

		CheckDirection();

        SingletonMonoBehaviour<IngameUIController>.Instance.CheckDirection();
    }

    /// <summary>
    /// Mirror of ClickLanguageRight, cycling backward KOR to JPN to ENG and back to KOR, followed
    /// by the same refresh calls in the same order.
    /// </summary>
    private void ClickLanguageLeft(string param)
    {
        switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.Japanese);
                _languagelabel.text = "日本語";
                break;
            case LANGUAGE.ENG:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.Korean);
                _languagelabel.text = "한국어";
                break;
            case LANGUAGE.JPN:
                EncryptedPlayerPrefs.SetInt("language", (int)SystemLanguage.English);
                _languagelabel.text = "ENGLISH";
                break;
        }

        SingletonMonoBehaviour<MessageManager>.Instance.SetLanguage();

		SingletonMonoBehaviour<GameManager>.Instance.SetCurrentCulture();

        SingletonMonoBehaviour<IngameUIController>.Instance.RefreshLabels();
		SingletonMonoBehaviour<UIVillage>.Instance.ChangeVillageLanguage();

        SingletonMonoBehaviour<IngameUIController>.Instance.ChangeAdsPointNoAdsLabel();

        _titleReplace.Refresh();
        _winningStreakPointReplace.Refresh();

        SingletonMonoBehaviour<FontChangeManager>.Instance.Refresh();
        SingletonMonoBehaviour<MessagePopupManager>.Instance.Refresh();

        CheckDirection();

        SingletonMonoBehaviour<IngameUIController>.Instance.CheckDirection();
    }

	/// <summary>
	/// With only two positions, this arrow switches to the opposite side, sets the label to that
	/// side's message (70 for RIGHT, 69 for LEFT, matching CheckDirection) and has CardManager
	/// apply the new side.
	/// </summary>
	private void ClickDirectionLeft(string param)
	{
		switch(SingletonMonoBehaviour<GameManager>.Instance._playData._cardPos)
		{
		case CARD_POS.LEFT:
			{
				_directionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(70);
				SingletonMonoBehaviour<CardManager>.Instance.SwitchCardPos(CARD_POS.RIGHT);
			}
			break;
		case CARD_POS.RIGHT:
			{
				_directionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(69);
				SingletonMonoBehaviour<CardManager>.Instance.SwitchCardPos(CARD_POS.LEFT);
			}
			break;
		}
	}

	/// <summary>
	/// Same body as ClickDirectionLeft, so both arrows toggle the side rather than moving in a
	/// fixed direction.
	/// </summary>
	private void ClickDirectionRight(string param)
	{
		switch(SingletonMonoBehaviour<GameManager>.Instance._playData._cardPos)
		{
		case CARD_POS.LEFT:
			{
				_directionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(70);
				SingletonMonoBehaviour<CardManager>.Instance.SwitchCardPos(CARD_POS.RIGHT);
			}
			break;
		case CARD_POS.RIGHT:
			{
				_directionLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(69);
				SingletonMonoBehaviour<CardManager>.Instance.SwitchCardPos(CARD_POS.LEFT);
			}
			break;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
