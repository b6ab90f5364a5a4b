/*
 * Captures the running card game into one serializable snapshot and stores it as a single string
 * under a fixed key in EncryptedPlayerPrefs. SaveGamePlayData reads the live state from the
 * CardManager, StageManager and IngameUIController singletons. It mostly turns card references
 * into their _index values, using -1 or CARD_LINE.NONE where a link is absent. It then hands the
 * filled object to ConvertData.SaveData, replacing any earlier save. LoadGamePlayData converts the
 * stored string back, or returns null when no save exists, and DeleteData removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameSaveData
{
    /// <summary>
    /// All three methods use this same key, so a save, load and delete always act on the one stored
    /// slot.
    /// </summary>
    private const string _saveFileName = "SAVED_GAME_DATA";

    // 보드에 깔린 52개의 카드 정보
    public List<SAVE_CARD_INFO> _wholeCardInfo = new List<SAVE_CARD_INFO>(52);
    // 현재 등장해 있는 등장카드에 대한 index 정보 리스트
    public List<int> _appearCardList = new List<int>(24);

    /// <summary>
    /// One inner index list per line; both arrays stay null until SaveGamePlayData allocates them
    /// to match CardManager's array lengths.
    /// </summary>
    public List<int>[] _lineCardList;
    public List<int>[] _resultCardList;
    public List<int> _upCardBaseList = new List<int>(52);
    public List<int> _cardBaseList = new List<int>(52);
    /// <summary>
    /// Holds the move entries in reverse of the order MoveInfoStack.ToArray returned them.
    /// </summary>
    public List<MOVE_INFO> _moveInfoStack = new List<MOVE_INFO>();
    public List<int> _isMoveOneMoreCard = new List<int>();
    public List<int> _appear3Card = new List<int>();
    public List<RETRY_INFO> _retryData = new List<RETRY_INFO>();

    public bool _gameClear;
    public bool _canAutoCheckClick;
    public bool _canAppearCard;
    public int _appearThreeCardCount;
    public int _canUndoCount;
    public int _autoCompleteCount;
    public int _currentAppearIndex;
    public int _currentClickCardIndex;
    public int _appear1Card;
    public int _appear2Card;
    public int _score;
    public float _gameTime;
    public GAME_KIND _gameKind;
    public int[] _cardLineCount;
    public bool _isBalloonOn;
    public float _balloonDelay;

    public bool[] _botBaseCollider;
    public int _clickShuffleCount;


    public void SaveGamePlayData()
    {
        List<CCard> wholeCardList = SingletonMonoBehaviour<CardManager>.Instance.WholeCardList;

        SAVE_CARD_INFO saveCard = new SAVE_CARD_INFO();
        CCard card = null;

        // Cleared before refilling so that calling save more than once does not append a second
        // copy of every card.
        _wholeCardInfo.Clear();
        _retryData = SingletonMonoBehaviour<CardManager>.Instance.RetryCardInfo;
        for (int i = 0; i < wholeCardList.Count; ++i)
        {
            card = wholeCardList[i];
            saveCard._index = card._index;
            saveCard._isActive = card._isActive;
            saveCard._isActiveCard = card._isActiveCard;
            saveCard._cardNum = card._cardNum;
            saveCard._depth = card._depth;
            saveCard._preDepth = card._preDepth;
            saveCard._line = card._cardLine;
            // A parent is stored by its _index, with -1 meaning the card has no parent.
            if (null != card._parentCard)
            {
                saveCard._parentCardIndex = card._parentCard._index;
            }
            else
            {
                saveCard._parentCardIndex = -1;
            }
            // A card with no base or result position is stored with CARD_LINE.NONE for that line.
            if (null != card._cardBasePos)
            {
                saveCard._basePosLine = card._cardBasePos._cardLine;
            }
            else
            {
                saveCard._basePosLine = CARD_LINE.NONE;
            }
            if (null != card._cardResultPos)
            {
                saveCard._resultPosLine = card._cardResultPos._cardLine;
            }
            else
            {
                saveCard._resultPosLine = CARD_LINE.NONE;
            }
            saveCard._poolName = card._poolName;
            saveCard._status = card._status;
            saveCard._position = card._position;

            _wholeCardInfo.Add(saveCard);
        }

        List<CCard> appearCardList = SingletonMonoBehaviour<CardManager>.Instance.AppearCardList;
        _appearCardList.Clear();
        for (int i = 0; i < appearCardList.Count; ++i)
        {
            _appearCardList.Add(appearCardList[i]._index);
        }

        List<CCard>[] lineCardList = SingletonMonoBehaviour<CardManager>.Instance.LineCardList;
        // A fresh array is allocated on each save, sized to the current number of lines, so a
        // change in line count is reflected.
        _lineCardList = new List<int>[lineCardList.Length];
        for (int i = 0; i < lineCardList.Length; ++i)
        {
            _lineCardList[i] = new List<int>();
            for (int j = 0; j < lineCardList[i].Count; ++j)
            {
                _lineCardList[i].Add(lineCardList[i][j]._index);
            }
        }

        lineCardList = SingletonMonoBehaviour<CardManager>.Instance.ResultCardList;
        _resultCardList = new List<int>[lineCardList.Length];
        for (int i = 0; i < lineCardList.Length; ++i)
        {
            _resultCardList[i] = new List<int>();
            for (int j = 0; j < lineCardList[i].Count; ++j)
            {
                _resultCardList[i].Add(lineCardList[i][j]._index);
            }
        }

        List<CCard> upCardBaseList = SingletonMonoBehaviour<CardManager>.Instance.UpCardBaseList;
        _upCardBaseList.Clear();
        for (int i = 0; i < upCardBaseList.Count; ++i)
        {
            _upCardBaseList.Add(upCardBaseList[i]._index);
        }

        List<CCard> cardBaseList = SingletonMonoBehaviour<CardManager>.Instance.CardBaseList;
        _cardBaseList.Clear();
        for (int i = 0; i < cardBaseList.Count; ++i)
        {
            _cardBaseList.Add(cardBaseList[i]._index);
        }

        MOVE_INFO[] moveInfo = SingletonMonoBehaviour<CardManager>.Instance.MoveInfoStack.ToArray();
        _moveInfoStack.Clear();
        // Walked from last to first, so the list's first entry is the array's last; for example,
        // ToArray giving [A, B, C] is stored as [C, B, A].
        for (int i = moveInfo.Length - 1; i >= 0; --i)
        {
            _moveInfoStack.Add(moveInfo[i]);
        }

        _cardLineCount = SingletonMonoBehaviour<CardManager>.Instance.CardLineCount;

        _gameClear = SingletonMonoBehaviour<CardManager>.Instance._gameClear;
        _canAutoCheckClick = SingletonMonoBehaviour<CardManager>.Instance._canAutoCheckClick;
        _canAppearCard = SingletonMonoBehaviour<CardManager>.Instance._canAppearCard;
        _appearThreeCardCount = SingletonMonoBehaviour<CardManager>.Instance._appearThreeCardCount;
        _canUndoCount = SingletonMonoBehaviour<CardManager>.Instance._canUndoCount;
        _autoCompleteCount = SingletonMonoBehaviour<CardManager>.Instance._autoCompleteCount;
        _currentAppearIndex = SingletonMonoBehaviour<CardManager>.Instance._currentAppearIndex;
        _currentClickCardIndex = SingletonMonoBehaviour<CardManager>.Instance._currentClickCardIndex;
        // A missing appear card is stored as -1 rather than an index.
        if (null != SingletonMonoBehaviour<CardManager>.Instance._appear1Card)
        {
            _appear1Card = SingletonMonoBehaviour<CardManager>.Instance._appear1Card._index;
        }
        else
        {
            _appear1Card = -1;
        }
        if (null != SingletonMonoBehaviour<CardManager>.Instance._appear2Card)
        {
            _appear2Card = SingletonMonoBehaviour<CardManager>.Instance._appear2Card._index;
        }
        else
        {
            _appear2Card = -1;
        }
        // Score, elapsed time and game kind come from StageManager, not CardManager.
        _score = SingletonMonoBehaviour<StageManager>.Instance._point;
        _gameTime = SingletonMonoBehaviour<StageManager>.Instance._gameTime;
        _gameKind = SingletonMonoBehaviour<StageManager>.Instance._gameKind;


        _appear3Card.Clear();
        CCard[] a3Card = SingletonMonoBehaviour<CardManager>.Instance.Appear3Card.ToArray();
        // Reversed the same way as the move stack, so the stored index order is the opposite of
        // Appear3Card.ToArray.
        for (int i = a3Card.Length - 1; i >= 0; --i)
        {
            _appear3Card.Add(a3Card[i]._index);
        }


        _isBalloonOn = SingletonMonoBehaviour<IngameUIController>.Instance._isBalloonOn;
        _balloonDelay = SingletonMonoBehaviour<IngameUIController>.Instance._balloonTime;

        _isMoveOneMoreCard = SingletonMonoBehaviour<CardManager>.Instance.IsMoveOneMoreCard;

        // One flag per bottom base, each taken from that base's GetColliderEnable.
        _botBaseCollider = new bool[SingletonMonoBehaviour<CardManager>.Instance._botBase.Length];
        for ( int i = 0; i < _botBaseCollider.Length; ++i)
        {
            _botBaseCollider[i] = SingletonMonoBehaviour<CardManager>.Instance._botBase[i].GetColliderEnable;
        }

        _clickShuffleCount = SingletonMonoBehaviour<CardManager>.Instance._clickShuffleCount;

        // Runs last, after every field above is filled, because it serializes this whole object;
        // SetString replaces whatever was stored under the key before.
        EncryptedPlayerPrefs.SetString(_saveFileName, ConvertData.SaveData(this));
    }

    public GameSaveData LoadGamePlayData()
    {
        // Returns null when nothing has been saved, so callers must check for null before using
        // the result.
        if (!EncryptedPlayerPrefs.HasKey(_saveFileName))
        {
            return null;
        }
        // The fields of the instance this is called on are not filled; the caller has to use the
        // returned object.
        return (GameSaveData)ConvertData.LoadData(EncryptedPlayerPrefs.GetString(_saveFileName));
    }

    public void DeleteData()
    {
        // The HasKey check makes deleting when no save exists do nothing.
        if (EncryptedPlayerPrefs.HasKey(_saveFileName) == true)
        {
            EncryptedPlayerPrefs.DeleteKey(_saveFileName);
        }
    }
}
