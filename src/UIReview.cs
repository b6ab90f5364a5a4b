/*
 * Shows a rating popup unless the player has already rated, and switches StageManager to REVIEW
 * while it is open. Closing through the popup manager returns to LOBBY. A button returns to LOBBY,
 * then acts on its parameter: "0" saves the rating and opens the store, "2" saves the rating only,
 * and "1" just closes.
 */
using UnityEngine;

public class UIReview : SingletonMonoBehaviour<UIReview>
{	
	public GameObject 		_popup;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Open()
	{
		if(SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
			return;
		
		SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.REVIEW);
		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
		_popup.SetActive(true);
	}

	private void ClickButton(string param)
	{
		ClosePopup();

		switch(param)
		{
		case "0":
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetRating(true);
			SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
			Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance._marketUrl);
			break;
		case "1":
			break;
		case "2":
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetRating(true);
			SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
			break;
		}
	}

	private void CloseFunc(bool value)
	{
		_popup.SetActive(false);
		SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);
	}

	private void ClosePopup()
	{
		// Removes the close function registered in Open before the popup hides.
		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
		_popup.SetActive(false);
		SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
