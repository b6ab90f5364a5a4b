/*
 * A flat, field-per-value snapshot of a PlayData. The constructor copies values out of a live
 * PlayData, and MoveToData pushes them back through PlayData's setters. Achievement tables travel
 * as JSON strings in _achieveDesc and _achieveCurrent. MoveToData rebuilds them into int-to-int
 * dictionaries through Serialization, or uses built-in defaults when a string is null or empty.
 * The parameterless constructor leaves every field at its default value.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPlayerData
{
    public int _arrowId;
    public long _saveTime;          // 저장시간

    public long _bestFruit;
    public long _coin;
    public long _addCoin;
    public string _ownArrowIds;
    public bool _tutorialShow;
    public bool _isNoBanner;
    public bool _isRating;
    public bool _isFaceBookLike;
    public string _achieveDesc;
    public string _achieveCurrent;
    public long _freeCoinDelay;
    public long _shareCoinDelay;

    public GAME_KIND _preGameKind;
    public AGE_KIND _ageKind;
    public AGE_KIND _selectedAgeKind;
    public int _ageLevel;
    public int _point;
    public int _ageLevelAddedPoint;
    public bool _isCardSwitchItem;
    public int _shuffleItemCount;
    public bool _isInitShuffle;
    public int _hintItemCount;
    public int _undoItemCount;

    public long _dailyTime;
    public long _noticeTime;

    public int _bestScore;

    public int _winningStreakPoint;
    public int _bestWinningStreak;

    public bool _isScoreMessagePopup;

    public CARD_POS _cardPos;

    // 업적 변수
    public int _completeOneCard;
    public int _completeThreeCard;

    //==========================================================
    public CPlayerData() { }

    //==========================================================
    public CPlayerData( PlayData data )
    {
        // exit 저장용
        _saveTime = data._saveTime;
        // Only the fields below are copied. _arrowId, _ownArrowIds, _achieveDesc and
        // _achieveCurrent keep their defaults, so a freshly copied object reaches MoveToData with
        // null achievement strings unless they are assigned in between.
        _bestFruit = data._bestFruit;
        _coin = data._coin;
        _addCoin = data._addCoin;
        _tutorialShow = data._tutorialShow;
        _isNoBanner = data._isNoBanner;
        _isCardSwitchItem = data._isCardSwitchItem;
        _isRating = data._isRating;
        _isFaceBookLike = data._isFaceBookLike;
        _freeCoinDelay = data._freeCoinDelay;
        _shareCoinDelay = data._shareCoinDelay;
        _preGameKind = data._preGameKind;
        _ageKind = data._ageKind;
        _selectedAgeKind = data._selectedAgeKind;
        _ageLevel = data._ageLevel;
        _point = data._point;
        _ageLevelAddedPoint = data._ageLevelAddedPoint;
      
        _shuffleItemCount = data._shuffleItemCount;
        _isInitShuffle = data._isInitShuffle;
        _hintItemCount = data._hintItemCount;
        _undoItemCount = data._undoItemCount;
        
        _dailyTime = data._dailyTime;
        _noticeTime = data._noticeTime;

        _winningStreakPoint = data._winningStreakPoint;
        _bestWinningStreak = data._bestWinningStreak;
        _bestScore = data._bestScore;

        _isScoreMessagePopup = data._isScoreMessagePopup;

        _cardPos = data._cardPos;
        _completeOneCard = data._completeOneCard;
        _completeThreeCard = data._completeThreeCard;
    }

    
    //================================================
    public void MoveToData( PlayData data )
    {
        // A non-empty _achieveDesc is read as JSON of a Serialization<int,int>. Its
        // OnAfterDeserialize pairs the stored key and value lists into the dictionary that
        // ToDictionary returns.
        if ( false == string.IsNullOrEmpty( _achieveDesc ) )
        {
        	data.SetAchieveData( JsonUtility.FromJson<Serialization<int, int>>( _achieveDesc ).ToDictionary() );
        }
        else
        {
            // Fallback table used when no achievement JSON is stored: ten entries keyed 0 through
            // 9.
            data.SetAchieveData(new Dictionary<int, int>{
                {0,   50},
                {1,  100},
                {2,  100},
                {3,  100},
                {4,  100},
                {5,  100},
                {6,  100},

                {7,    1},
                {8,    5},
                {9,  500}});
        }

        // Same JSON route as above, for the per-achievement progress values.
        if(false == string.IsNullOrEmpty(_achieveCurrent))
		{
			data.SetAchieveCurrentData( JsonUtility.FromJson<Serialization<int, int>>( _achieveCurrent ).ToDictionary() );
		}
        else
        {
            // With no stored progress, every achievement starts at 0, with one entry per Google
            // achievement id keyed by its position. For example, three ids give {0:0, 1:0, 2:0}.
            // The count is read from SocialManager at call time, so that singleton must exist
            // before MoveToData runs.
            Dictionary<int, int> currentDic = new Dictionary<int, int>();
            for( int i = 0; i < SingletonMonoBehaviour<SocialManager>.Instance._googleAchieveIds.Length; ++i )
            {
                currentDic.Add(i, 0);
            }
            data.SetAchieveCurrentData(currentDic);
        }

        // The remaining fields go back one setter each. _saveTime, _arrowId and _ownArrowIds are
        // not passed to data here.
        data.SetBestFruit( _bestFruit );
        data.SetCoin( _coin );
        data.SetAddCoin( _addCoin );
        data.SetTutorialShow( _tutorialShow );
        data.SetNoBanner( _isNoBanner );
        data.SetCardSwitchItem( _isCardSwitchItem );
        data.SetRating( _isRating );
        data.SetFacebookLike( _isFaceBookLike );
        data.SetFreeCoinDelay( _freeCoinDelay );
        data.SetShareCoinDelay( _shareCoinDelay );
        data.SetGameKind( _preGameKind );
        data.SetAge( _ageKind );
        data.SetSelectedAge( _selectedAgeKind );
        data.SetAgeLevel( _ageLevel );
        data.SetPoint( _point );
        data.SetAgeLevelAddedPoint( _ageLevelAddedPoint );
        data.SetShuffleItem( _shuffleItemCount );
        data.SetHintItem( _hintItemCount );
        data.SetUndoItem( _undoItemCount );
        data.SetDailyTime( _dailyTime );
        data.SetNoticeTime( _noticeTime );
        data.SetBestScore( _bestScore );
        data.SetWinningStreak( _winningStreakPoint );
        data.SetBestWinningStreak( _bestWinningStreak );
        data.SetBestScoreMessagePopup( _isScoreMessagePopup );
        data.SetCardPos( _cardPos );

        data.SetInitShuffle(_isInitShuffle);
        data.SetCompleteOneCard(_completeOneCard);
        data.SetCompleteThreeCard(_completeThreeCard);
    }

}
