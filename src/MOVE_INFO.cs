/// <summary>
/// Holds one card move as plain values: indices, depth, score, status, position and line. The
/// constructor copies each argument into its matching field.
/// </summary>
[System.Serializable]
public struct MOVE_INFO
{
    public int _myIndex;
    public int _preIndex;
    public int _resultIndex;
    public int _depth;
    public bool _parentIsBack;
    public CARD_STATUS _status;
    public CARD_POSITION _position;
    public CARD_LINE _lineIndex;
    public int _gameKindThree_PreIndex;
    public int _score;


    /// <summary>
    /// The argument order differs from the field order: gameKindThree_PreIndex and score come
    /// before status, pos and lineIndex.
    /// </summary>
    public MOVE_INFO(int myIndex, int pre, int result, int depth, bool parentIsBack, int gameKindThree_PreIndex,int score, CARD_STATUS status
        , CARD_POSITION pos, CARD_LINE lineIndex)
    {
        _myIndex = myIndex;
        _preIndex = pre;
        _resultIndex = result;
        _depth = depth;
        _parentIsBack = parentIsBack;
        _status = status;
        _position = pos;
        _lineIndex = lineIndex;
        _gameKindThree_PreIndex = gameKindThree_PreIndex;
        _score = score;
    }
}
