/*
 * Holds the player's saved progress in memory: coins, item counts, scores, ages, streaks, timers
 * and achievement progress. Init sets new-player defaults. The setters then either overwrite a
 * value or add to it, and a few also call other managers to report a score, switch the winning
 * count, or save through GameManager. The owned-id and achievement dictionaries are supplied from
 * outside and must be set before the methods that read them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayData
{
	// Fields
	private StringBuilder _sb = new StringBuilder();

	// Properties
	public long _coin
	{
		get;
		private set;
	}

	public long _addCoin
	{
		get;
		private set;
	}

	public int _arrowId
	{
		get;
		private set;
	}

	public Dictionary<int, int> _ownArrowIds
	{
		get;
		private set;
	}

	public Dictionary<int, int> _achieveDesc
	{
		get;
		private set;
	}

	public Dictionary<int, int> _achieveCurrent
	{
		get;
		private set;
	}

	public GAME_KIND _preGameKind
	{
		get;
		private set;
	}

	public long _saveTime
	{
		get;
		private set;
	}

	public long _bestFruit
	{
		get;
		private set;
	}

	public bool _tutorialShow
	{
		get;
		private set;
	}

	public bool _isNoBanner
	{
		get;
		private set;
	}

	public bool _isRating
	{
		get;
		private set;
	}

	public bool _isFaceBookLike
	{
		get;
		private set;
	}

	public long _freeCoinDelay
	{
		get;
		private set;
	}

	public long _shareCoinDelay
	{
		get;
		private set;
	}

	public AGE_KIND _ageKind
	{
		get;
		private set;
	}

	public AGE_KIND _selectedAgeKind
	{
		get;
		private set;
	}

	public int _ageLevel
	{
		get;
		private set;
	}

	public int _ageLevelAddedPoint
	{
		get;
		private set;
	}

	public int _point
	{
		get;
		private set;
	}

	public bool _isCardSwitchItem
	{
		get;
		private set;
	}

	public int _undoItemCount
	{
		get;
		private set;
	}

	public int _hintItemCount
	{
		get;
		private set;
	}

	public int _shuffleItemCount
	{
		get;
		private set;
	}

	public bool _isInitShuffle
	{
		get;
		private set;
	}

	public int _bestScore
	{
		get;
		private set;
	}

	public bool _isScoreMessagePopup
	{
		get;
		private set;
	}

	public CARD_POS _cardPos
	{
		get;
		private set;
	}

	public int _completeOneCard
	{
		get;
		private set;
	}

	public int _completeThreeCard
	{
		get;
		private set;
	}

	public int _winningStreakPoint
	{
		get;
		private set;
	}

	public int _bestWinningStreak
	{
		get;
		private set;
	}

	public long _dailyTime
	{
		get;
		private set;
	}

	public long _noticeTime
	{
		get;
		private set;
	}

	// Methods
	public void Init()
	{
		// Init leaves _addCoin, _arrowId, _bestFruit, _preGameKind and the three dictionaries as
		// they were. Item counts start at 10 each, and _ageLevel starts at -1.
		this._saveTime = 0L;
		this._coin = 0L;
		this._tutorialShow = false;
		this._isNoBanner = false;
		this._isRating = false;
		this._isFaceBookLike = false;
		this._freeCoinDelay = 0L;
		this._shareCoinDelay = 0L;
		this._ageKind = AGE_KIND.STONE_AGE;
		this._selectedAgeKind = AGE_KIND.STONE_AGE;
		this._ageLevel = -1;
		this._ageLevelAddedPoint = 0;
		this._point = 0;
		this._undoItemCount = 10;
		this._hintItemCount = 10;
		this._shuffleItemCount = 10;
		this._isInitShuffle = true;
		this._isCardSwitchItem = false;
		this._dailyTime = 0L;
		this._noticeTime = 0L;
		this._bestScore = 0;
		this._isScoreMessagePopup = false;
		this._cardPos = CARD_POS.RIGHT;
		this._completeOneCard = 0;
		this._completeThreeCard = 0;
		this._winningStreakPoint = 0;
		this._bestWinningStreak = 0;
		this.InitQuest();
	}

	private void InitQuest()
	{
	}

	/// <summary>
	/// Adds rather than stores: a total of 4 followed by SetCompleteOneCard(2) gives 6.
	/// SetCompleteThreeCard and SetWinningStreak work the same way.
	/// </summary>
	public void SetCompleteOneCard(int value)
	{
		this._completeOneCard += value;
	}

	public void SetCompleteThreeCard(int value)
	{
		this._completeThreeCard += value;
	}

	public void SetCardPos(CARD_POS pos)
	{
		this._cardPos = pos;
	}

	public void SetBestScoreMessagePopup(bool value)
	{
		this._isScoreMessagePopup = value;
	}

	/// <summary>
	/// Overwrites without comparing to the old best, and reports the new value to the leaderboard
	/// through SocialManager on every call.
	/// </summary>
	public void SetBestScore(int best)
	{
		this._bestScore = best;
		SingletonMonoBehaviour<SocialManager>.Instance.ReportScore(this._bestScore, "LEADERBOARD_ID_PLACEHOLDER");
	}

	public void SetWinningStreak(int value)
	{
		this._winningStreakPoint += value;
	}

	public void SetBestWinningStreak(int value)
	{
		this._bestWinningStreak = value;
	}

	/// <summary>
	/// Zeroes the streak and passes false, false to CardManager.SwitchWinningCount.
	/// </summary>
	public void InitWinningStreak()
	{
		this._winningStreakPoint = 0;
		SingletonMonoBehaviour<CardManager>.Instance.SwitchWinningCount(false, false);
	}

	public void SetDailyTime(long value)
	{
		this._dailyTime = value;
	}

	public void SetNoticeTime(long value)
	{
		this._noticeTime = value;
	}

	public void SetCardSwitchItem(bool value)
	{
		this._isCardSwitchItem = value;
	}

	public void SetAge(AGE_KIND kind)
	{
		this._ageKind = kind;
	}

	public void SetSelectedAge(AGE_KIND kind)
	{
		this._selectedAgeKind = kind;
	}

	public void SetAgeLevel(int level)
	{
		this._ageLevel = level;
	}

	public void SetAgeLevelAddedPoint(int point)
	{
		this._ageLevelAddedPoint = point;
	}

	/// <summary>
	/// Passing false grants 10 shuffle items, then the recursive call with true sets the flag back
	/// and returns, and the state is saved. For example, 3 items become 13 and _isInitShuffle ends
	/// true. Passing true only sets the flag.
	/// </summary>
	public void SetInitShuffle(bool value)
	{
		this._isInitShuffle = value;
		if (!this._isInitShuffle)
		{
			this.SetShuffleItem(10);
			this.SetInitShuffle(true);
			SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
		}
	}

	/// <summary>
	/// Adds the count, which may be negative to spend items, for example 10 + (-1) = 9; there is no
	/// lower bound. SetHintItem and SetUndoItem behave the same way.
	/// </summary>
	public void SetShuffleItem(int count)
	{
		this._shuffleItemCount += count;
	}

	public void SetHintItem(int count)
	{
		this._hintItemCount += count;
	}

	public void SetUndoItem(int count)
	{
		this._undoItemCount += count;
	}

	public void SetPoint(int point)
	{
		this._point = point;
	}

	public void SetGameKind(GAME_KIND kind)
	{
		this._preGameKind = kind;
	}

	public void SetShareCoinDelay(long time)
	{
		this._shareCoinDelay = time;
	}

	public void SetFreeCoinDelay(long time)
	{
		this._freeCoinDelay = time;
	}

	/// <summary>
	/// _ownArrowIds is null until SetOwnArrowIds runs, so this method and SetOwnFork need it set
	/// first.
	/// </summary>
	public bool IsOwnFork(int id)
	{
		return this._ownArrowIds.ContainsKey(id);
	}

	/// <summary>
	/// Adds the id with value 0. An id already owned logs an error and returns false without
	/// changing anything.
	/// </summary>
	public bool SetOwnFork(int id)
	{
		if (this._ownArrowIds.ContainsKey(id))
		{
			Debug.LogError("Already exsit Character!! id = " + id);
			return false;
		}
		this._ownArrowIds.Add(id, 0);
		return true;
	}

	public void SetAchieveData(Dictionary<int, int> achive)
	{
		this._achieveDesc = achive;
	}

	/// <summary>
	/// Stores the caller's dictionary itself, so UpdateAchieve's changes to _achieveCurrent are
	/// seen by whoever passed it in.
	/// </summary>
	public void SetAchieveCurrentData(Dictionary<int, int> achive)
	{
		this._achieveCurrent = achive;
	}

	public void SetNoBanner(bool value)
	{
		this._isNoBanner = value;
	}

	public void SetRating(bool vlaue)
	{
		this._isRating = vlaue;
	}

	public void SetFacebookLike(bool value)
	{
		this._isFaceBookLike = value;
	}

	public void SetOwnArrowIds(Dictionary<int, int> ids)
	{
		this._ownArrowIds = ids;
	}

	/// <summary>
	/// Adds to the balance, and only positive amounts also add to _addCoin. From 100 coins,
	/// SetCoin(-30) leaves 70 with _addCoin unchanged; SetCoin(50) then gives 120 and adds 50 to
	/// _addCoin.
	/// </summary>
	public void SetCoin(long coin)
	{
		this._coin += coin;
		if (coin > 0L)
		{
			this._addCoin += coin;
		}
	}

	/// <summary>
	/// Overwrites the running total that SetCoin adds to, for example setting it to 0 to start a
	/// new count.
	/// </summary>
	public void SetAddCoin(long coin)
	{
		this._addCoin = coin;
	}

	public void SetBestFruit(long best)
	{
		this._bestFruit = best;
	}

	public void SetArrowId(int id)
	{
		this._arrowId = id;
	}

	public void SetTutorialShow(bool value)
	{
		this._tutorialShow = value;
	}

	/// <summary>
	/// Both dictionaries must hold the id, or the indexer throws KeyNotFoundException. Progress
	/// stops counting once current reaches the target, but a single call can pass it: current 8,
	/// target 10 and count 5 give 13. Each case adds count, tells SocialManager, and passes
	/// SavePlayInfo as its callback. Id 7 uses the UnlockAchievement overload without count, and
	/// ids outside 0 to 9 change nothing.
	/// </summary>
	public void UpdateAchieve(int id, int count)
	{
		if (this._achieveCurrent[id] >= this._achieveDesc[id])
		{
			return;
		}
		switch (id)
		{
		case 0:
			this._achieveCurrent[0] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(0, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 1:
			this._achieveCurrent[1] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(1, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 2:
			this._achieveCurrent[2] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(2, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 3:
			this._achieveCurrent[3] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(3, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 4:
			this._achieveCurrent[4] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(4, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 5:
			this._achieveCurrent[5] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(5, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 6:
			this._achieveCurrent[6] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(6, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 7:
			this._achieveCurrent[7] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(7, new Action<bool>(this.SavePlayInfo));
			break;
		case 8:
			this._achieveCurrent[8] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(8, count, new Action<bool>(this.SavePlayInfo));
			break;
		case 9:
			this._achieveCurrent[9] += count;
			SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(9, count, new Action<bool>(this.SavePlayInfo));
			break;
		}
	}

	/// <summary>
	/// The bool from SocialManager is ignored, so play info is saved whatever it reports.
	/// </summary>
	private void SavePlayInfo(bool value)
	{
		SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
	}
}
