/*
 * Offers to double the stage point by watching an ad. Open keeps the caller's callback and either
 * calls it at once when the age is cleared or shows the popup; each close path, whether the ad
 * handler through Close or CloseFunc, calls that callback with true, so the caller continues
 * whatever the player chose.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIDoublePointChance : SingletonMonoBehaviour<UIDoublePointChance> {

	public GameObject 	_popup;
	public UILabel		_pointLabel;

    private Action<bool> _action;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Open(Action<bool> action)
	{
		_action = action;

        if (SingletonMonoBehaviour<UIVillage>.Instance.IsClearAge())
        {
            _action(true);
            return;
        }

        if (null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
            SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(false);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.DOUBLEPOINT);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);

		_popup.SetActive(true);

		// Formats with group separators, for example 12345 becomes 12,345 under a culture that
		// groups with commas.
		_pointLabel.text = string.Format("{0:#,##0}", SingletonMonoBehaviour<StageManager>.Instance._point);
    }

	private void ClickDoublePoint(string param)
	{
        // SetScore is passed the current point only when the ad reports success; the popup closes
        // either way.
        SingletonMonoBehaviour<AdsManager>.Instance.ShowAds((value) =>
        {
            if (value)
            {
                SingletonMonoBehaviour<StageManager>.Instance.SetScore(SingletonMonoBehaviour<StageManager>.Instance._point);
            }

            Close(string.Empty);
        });
	}

    private void CloseFunc(bool value)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		_popup.SetActive(false);

		_action(true);
    }

	private void Close(string param)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
		_popup.SetActive(false);

        _action(true);
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
