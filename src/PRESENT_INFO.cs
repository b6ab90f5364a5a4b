/*
 * Holds one present entry: index, count, price and store ID.
 */
using UnityEngine;

public struct PRESENT_INFO
{
    public int _index;
    public int _count;
    public float _price;
    public string _storeId;
}
