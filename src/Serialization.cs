/*
 * Lets Unity's serializer, which cannot store a Dictionary, keep one as two parallel lists of keys
 * and values and rebuild it on load.
 */
using UnityEngine;
using System.Collections.Generic;


//
// 사용법. 
// Dictionary<string, string> dic = new Dictionary<string, string>();
// Serialization<string, string> serialization = new Serialization<string, string>(dic);
//
[System.Serializable]
public class Serialization<TKey,TValue> : ISerializationCallbackReceiver
{
    public Serialization(Dictionary<TKey,TValue> target) 
    {
        _target = target;
    }

    [SerializeField] List<TKey> _keys;
    [SerializeField] List<TValue> _values;

    Dictionary<TKey,TValue> _target;

    public Dictionary<TKey,TValue> ToDictionary(){ return _target; }

    public void OnBeforeSerialize()
    {
        // Keys and Values of one Dictionary enumerate in matching order, so index i of both lists
        // is one pair.
        _keys = new List<TKey>(_target.Keys);
        _values = new List<TValue>(_target.Values);
    }

    public void OnAfterDeserialize()
    {
        // Pairs are taken up to the shorter list, so keys [0,1,2] with values [50,100] give {0:50,
        // 1:100}. A repeated key makes Add throw.
        var c = System.Math.Min(_keys.Count, _values.Count);
        _target = new Dictionary<TKey,TValue>(c);
        for (var i = 0; i < c; ++i)
        {
            _target.Add(_keys[i], _values[i]);
        }
    }
}
