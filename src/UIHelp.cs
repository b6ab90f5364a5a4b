/*
 * Shows a help popup that freezes game time while open. Open sets the time scale to 0 and enables
 * scroll dragging; both close paths restore time scale 1 and disable dragging, and only Close
 * calls DeleteCloseFunc, while CloseFunc is the callback registered in Open.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelp : SingletonMonoBehaviour<UIHelp> {

	public GameObject 	_popup;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Open()
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(false);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);

		SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(0);
		SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(true);

		_popup.SetActive(true);
	}

	private void CloseFunc(bool value)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1);

		SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(false);

		_popup.SetActive(false);
	}

	private void Close(string param)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		// Time scale and dragging are undone here as well as in CloseFunc, so closing by button
		// does not leave the game at time scale 0.
		SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1);

		SingletonMonoBehaviour<GameManager>.Instance.SetCanScrollDrag(false);

		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
		_popup.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
