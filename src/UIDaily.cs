/*
 * Offers a once-a-day reward popup. Open decides from the stored next-due time in play data
 * whether a reward is due; if so it puts the stage in POPUP status, turns escape off, rolls one of
 * four reward kinds and fills either a one-item or a two-item layout with counts read from
 * FireBaseDatabaseManager. ClickOkBtn grants the rolled kind, stores the next due time one day
 * ahead, saves, refreshes the in-game item counters and restores the escape flag and the status
 * saved by Open.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIDaily : SingletonMonoBehaviour<UIDaily> {
	
	public GameObject 	_popup;

	public GameObject 	_oneItem;
	public GameObject 	_twoItem;

	public UISprite 	_oneItemSpr;
	public UILabel		_oneItemLabel;

	public UISprite[] 	_twoItemSprs;
	public UILabel[]	_twoItemLabels;

	/// <summary>
	/// Rolled in Open and read in ClickOkBtn, so the reward granted is the one that was shown.
	/// </summary>
	private DAILY_KIND _dailyKind;

	/// <summary>
	/// Stage status before the popup opened, put back when OK is pressed.
	/// </summary>
	private GAME_STATUS _preStatus;
	/// <summary>
	/// Sprite names indexed 0 for hint, 1 for undo and 2 for shuffle, used by both layouts.
	/// </summary>
	private string[] _itemSprNames = new string[3] {"DailyHint", "DailyUndo", "DailyShuffle"};

	/// <summary>
	/// Set only for the SHUFFLE kind, so the random amount shown in Open is the same amount granted
	/// on OK.
	/// </summary>
	private int _shuffleItemCount = 0;

	public UIDaily()
	{}

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Returns true when a reward is due and the popup has been shown, false when nothing was
	/// changed; a stored time of 0 counts as due.
	/// </summary>
	public bool Open()
	{
		bool bDaily = false;

		if(SingletonMonoBehaviour<GameManager>.Instance._playData._dailyTime == 0)
		{
			bDaily = true;
		}
		else
		{
			DateTime dtDaily = new DateTime(SingletonMonoBehaviour<GameManager>.Instance._playData._dailyTime);

			DateTime dtUtcTime = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime();

			// The stored value is the claim time plus one day, so a reward is due on that time's
			// day of month. Example: a claim on the 10th at 15:00 stores the 11th at 15:00; at
			// 08:00 on the 11th the days match and it is due, while at 20:00 on the 10th the days
			// differ and the gap below is negative.
			if(dtDaily.Day == dtUtcTime.Day)
			{
				bDaily = true;
			}
			else
			{
				// Falls back to the full gap. The reward is due once the current time is past the
				// stored time.
				TimeSpan spTime = new TimeSpan(dtUtcTime.Ticks - dtDaily.Ticks);
				if(spTime.TotalDays > 0)
				{
					bDaily = true;
				}
			}
		}

		if(true == bDaily)
		{
            if (null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
                SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(false);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.DOUBLEPOINT);

			_preStatus = SingletonMonoBehaviour<StageManager>.Instance._gameStatus;
			SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.POPUP);

			SingletonMonoBehaviour<GameManager>.Instance.SetCanEsc(false);

			_popup.SetActive(true);

			// Random.Range with int bounds excludes the upper one, giving 0 to 99; modulo 4
			// spreads these over 0 to 3 with 25 values each.
			_dailyKind = (DAILY_KIND)(UnityEngine.Random.Range(0, 100) % 4);

			switch(_dailyKind)
			{
			case DAILY_KIND.HINT:
				{
					_oneItem.SetActive(true);
					_twoItem.SetActive(false);

					_oneItemSpr.spriteName = _itemSprNames[0];
					// The label is the count, a space and the item's message, for example 2
					// followed by message 24.
					_oneItemLabel.text = string.Format("{0} {1}", SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyHint1Count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(24));
				}
				break;
			case DAILY_KIND.UNDO:
				{
					_oneItem.SetActive(true);
					_twoItem.SetActive(false);

					_oneItemSpr.spriteName = _itemSprNames[1];
					_oneItemLabel.text = string.Format("{0} {1}", SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyUndo1Count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(25));
				}
				break;
			case DAILY_KIND.HINT_UNDO:
				{
					_oneItem.SetActive(false);
					_twoItem.SetActive(true);

					_twoItemSprs[0].spriteName = _itemSprNames[0];
					_twoItemSprs[1].spriteName = _itemSprNames[1];

					_twoItemLabels[0].text = string.Format("{0} {1}", SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyHint2Count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(24));
					_twoItemLabels[1].text = string.Format("{0} {1}", SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyUndo2Count, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(25));
				}
				break;
			case DAILY_KIND.SHUFFLE:
				{
					_oneItem.SetActive(true);
					_twoItem.SetActive(false);

					_oneItemSpr.spriteName = _itemSprNames[2];
					// The upper bound is exclusive, so with a configured count of 4 the award is
					// 1, 2 or 3.
					_shuffleItemCount = UnityEngine.Random.Range(1, SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyShuffleCount);
					_oneItemLabel.text = string.Format("{0} {1}", _shuffleItemCount, SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(65));
				}
				break;
			}
		}

		return bDaily;
	}

	private void ClickOkBtn(string param)
	{
		if(null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge)
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge.SwitchParticle(true);

		// Hint and undo amounts are read again from FireBaseDatabaseManager at click time, while
		// shuffle uses the amount fixed in Open.
		switch(_dailyKind)
		{
		case DAILY_KIND.HINT:
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyHint1Count);
			break;
		case DAILY_KIND.UNDO:
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyUndo1Count);
			break;
		case DAILY_KIND.HINT_UNDO:
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetHintItem(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyHint2Count);
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetUndoItem(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._dailyUndo2Count);
			break;
		case DAILY_KIND.SHUFFLE:
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetShuffleItem(_shuffleItemCount);
			break;
		}

		// The next due time is one day after the current UTC time, stored as ticks and read back
		// by Open.
		SingletonMonoBehaviour<GameManager>.Instance._playData.SetDailyTime(SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().AddDays(1).Ticks);

		// Saved before the in-game hint, undo and shuffle counters are refreshed, then escape and
		// the earlier stage status are restored.
		SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
		SingletonMonoBehaviour<IngameUIController>.Instance.SetHint();
		SingletonMonoBehaviour<IngameUIController>.Instance.SetUndo();
		SingletonMonoBehaviour<IngameUIController>.Instance.SetShuffle();

		_popup.SetActive(false);

		SingletonMonoBehaviour<GameManager>.Instance.SetCanEsc(true);
		SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(_preStatus);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
