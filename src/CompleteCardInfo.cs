/*
 * Pairs a POOL_NAME with a card number in one value.
 */
using UnityEngine;

public struct CompleteCardInfo
{
    public POOL_NAME _poolName;
    public int _cardNum;
}
