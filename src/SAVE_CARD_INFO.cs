/*
 * Serializable record of one card's saved state: active flags, number, current and previous depth,
 * parent card index, status, position, three lines, pool and x, y coordinates.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct SAVE_CARD_INFO
{
    public int _index;
    public bool _isActive;
    public bool _isActiveCard;      // 실제 카드로 쓰이는 건지 안쓰이는 건지
    public int _cardNum;
    public int _depth;
    public int _preDepth;
    public int _parentCardIndex;
    public CARD_STATUS _status;
    public CARD_POSITION _position;
    public CARD_LINE _line;
    public CARD_LINE _basePosLine;
    public CARD_LINE _resultPosLine;
    public POOL_NAME _poolName;
    public float _x;
    public float _y;
}
