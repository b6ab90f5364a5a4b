/*
 * Serializable snapshot of one card for a retry: pool, index, number, status, position, line,
 * depth and parent indices.
 */
using System;

[System.Serializable]
public struct RETRY_INFO
{
    public POOL_NAME _poolName;
    public int _index;
    public int _cardNum;
    public CARD_STATUS _status;
    public CARD_POSITION _position;
    public CARD_LINE _cardLine;
    public int _depth;
    public int _parent;
    public int _parentBase;
}
