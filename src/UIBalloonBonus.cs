/*
 * Popup announcing a balloon bonus of hint, undo or shuffle items. Open stores the kind and count,
 * fills the label and icon, pauses the current age's particles and registers CloseFunc with the
 * message popup manager. ClickOk or CloseFunc then hides the popup, restores the particles,
 * credits the stored count to play data, refreshes the matching in-game button and saves play
 * info. Only ClickOk also removes the registered close function.
 */
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIBalloonBonus : SingletonMonoBehaviour<UIBalloonBonus>
{
	public GameObject _popup;
	public UISprite _itemSpr;
	public UILabel _itemLabel;

	private StringBuilder _sb = new StringBuilder();
	/// <summary>
	/// Indexed by kind: 0 hint, 1 undo, 2 shuffle.
	/// </summary>
	string[] _itemSprNames = new string[] { "DailyHint", "DailyUndo", "DailyShuffle" };
	private int _kind;
	private int _count;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Open(int kind, int count)
	{
		// The current age's particles stay off while the popup is open; both closing paths turn
		// them back on.
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
		{
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(false);
		}

		_kind = kind;
		_count = count;
		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
		_sb.Length = 0;
		// A kind outside 0 to 2 leaves the label empty and the icon unchanged. Closing then
		// credits nothing, though play info is still saved.
		switch(_kind)
		{
			case 0:
				_sb.AppendFormat("{0} {1}", _count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(24));
				_itemSpr.spriteName = _itemSprNames[0];
				break;
			case 1:
				_sb.AppendFormat("{0} {1}", _count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(25));
				_itemSpr.spriteName = _itemSprNames[1];
				break;
			case 2:
				// Shuffle awards are capped at 2, and the capped value is both shown and credited:
				// a count of 5 becomes 2.
				_count = Mathf.Min(_count, 2);
				_sb.AppendFormat("{0} {1}", _count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(65));
				_itemSpr.spriteName = _itemSprNames[2];
				break;
		}
		_itemLabel.text = _sb.ToString();
		_popup.SetActive(true);
	}

	void ClickOk(string param)
	{
		if (null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
		{
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);
		}

		// Undoes the AddCloseFunc registration made in Open before crediting.
		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
		_popup.SetActive(false);
		// Items are credited only when the popup closes, using the kind and count stored by Open.
		switch(_kind)
		{
			case 0:
				SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(_count);
				SingletonMonoBehaviour<IngameUIController>.Instance.SetHint();
				break;
			case 1:
				SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(_count);
				SingletonMonoBehaviour<IngameUIController>.Instance.SetUndo();
				break;
			case 2:
				SingletonMonoBehaviour<GameManager>.Instance._playData.SetShuffleItem(_count);
				SingletonMonoBehaviour<IngameUIController>.Instance.SetShuffle();
				break;
		}
		SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
	}

	/// <summary>
	/// Runs when the popup manager invokes the function registered in Open. The bool is ignored,
	/// and the crediting matches ClickOk except that DeleteCloseFunc is not called.
	/// </summary>
	void CloseFunc(bool value)
	{
		if (null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
		{
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);
		}

		_popup.SetActive(false);
		switch(_kind)
		{
			case 0:
				SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(_count);
				SingletonMonoBehaviour<IngameUIController>.Instance.SetHint();
				break;
			case 1:
				SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(_count);
				SingletonMonoBehaviour<IngameUIController>.Instance.SetUndo();
				break;
			case 2:
				SingletonMonoBehaviour<GameManager>.Instance._playData.SetShuffleItem(_count);
				SingletonMonoBehaviour<IngameUIController>.Instance.SetShuffle();
				break;
		}
		SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
