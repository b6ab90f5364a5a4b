/*
 * Keeps one reusable queue of instances per POOL_NAME, each built from a prefab loaded from
 * Resources at Prefab/ObjectPool/ plus the enum name. GetObject creates a pool on first use and
 * dequeues a stored instance, or instantiates a new one when none are waiting. ReturnObject hides
 * an instance and queues it again. Pool records are structs held by value in the dictionary, so
 * each change is made on the copy in _returnData and then written back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public struct PoolDataStruct
{
	public GameObject _prefab;

	public int _wholeCount;

	/// <summary>
	/// Number of instances waiting in _queue, while _wholeCount also counts the instances made on
	/// demand.
	/// </summary>
	public int _currentCount;

	public Queue<CObject> _queue;

	public POOL_NAME _poolName;

	public PoolDataStruct(GameObject prefab, int count, POOL_NAME name)
	{
		this._prefab = prefab;
		this._wholeCount = count;
		this._currentCount = count;
		this._queue = new Queue<CObject>();
		this._poolName = name;
	}
}

public class ObjectPool : SingletonMonoBehaviour<ObjectPool>
{
	// Fields
	private const string _path = "Prefab/ObjectPool/";

	private Dictionary<POOL_NAME, PoolDataStruct> _poolDictionary;

	private PoolDataStruct _returnData;

	private CObject _returnValue;

	private GameObject _prefab;

	private GameObject _poolObject;

	private StringBuilder _sb = new StringBuilder();

	// Methods
	protected override void Awake()
	{
		base.Awake();
		this._poolDictionary = new Dictionary<POOL_NAME, PoolDataStruct>();
	}

	public void Init()
	{
		this.ClearAll();
		this.CreateObject(POOL_NAME.FEEDBACK, 1);
	}

	// Create
	public void CreateObject(POOL_NAME poolName, int count)
	{
		// An existing pool is left unchanged, so a later call with a larger count adds nothing. If
		// the prefab is not found, no entry is added, and GetObject's lookup then throws
		// KeyNotFoundException.
		if (this._poolDictionary.ContainsKey(poolName))
		{
			return;
		}
		this._sb.Length = 0;
		this._prefab = Resources.Load<GameObject>(this._sb.AppendFormat("{0}{1}", _path, poolName.ToString()).ToString());
		if (null == this._prefab)
		{
			return;
		}
		this._returnData = new PoolDataStruct(this._prefab, count, poolName);
		for (int i = 0; i < count; i++)
		{
			this._poolObject = UnityEngine.Object.Instantiate<GameObject>(this._prefab);
			this._returnValue = this._poolObject.GetComponent<CObject>();
			this._returnData._queue.Enqueue(this._returnValue);
		}
		this._poolDictionary.Add(poolName, this._returnData);
	}

	// Return
	public void ReturnObject(POOL_NAME poolName, CObject obj)
	{
		if (this._poolDictionary.ContainsKey(poolName))
		{
			this._returnData = this._poolDictionary[poolName];
			this._returnData._currentCount++;
			obj._gameobject.SetActive(false);
			this._returnData._queue.Enqueue(obj);
			this._poolDictionary[poolName] = this._returnData;
		}
	}

	// Get
	public CObject GetObject(POOL_NAME poolName)
	{
		if (!this._poolDictionary.ContainsKey(poolName))
		{
			this.CreateObject(poolName, 1);
		}
		this._returnData = this._poolDictionary[poolName];
		// Example: a pool made with count 1 hands out its queued instance, and _currentCount goes
		// from 1 to 0. A second request instantiates a new instance and raises _wholeCount to 2
		// without queuing it. Returning both later leaves two instances in the queue and
		// _currentCount at 2.
		if (this._returnData._currentCount > 0)
		{
			this._returnData._currentCount--;
			this._returnValue = this._returnData._queue.Dequeue();
			this._poolDictionary[poolName] = this._returnData;
		}
		else
		{
			this._poolObject = UnityEngine.Object.Instantiate<GameObject>(this._returnData._prefab);
			this._returnValue = this._poolObject.GetComponent<CObject>();
			this._returnData._wholeCount++;
			this._poolDictionary[poolName] = this._returnData;
		}
		return this._returnValue;
	}

	// Release
	public void ReleaseObject(POOL_NAME poolName)
	{
		// Drops the pool's record and queue without destroying its instances.
		if (this._poolDictionary.ContainsKey(poolName))
		{
			this._returnData = this._poolDictionary[poolName];
			this._returnData._queue.Clear();
			this._poolDictionary.Remove(poolName);
		}
	}

	// Clear
	public void ClearAll()
	{
		// Destroys only instances still in a queue; instances handed out and not returned are not
		// destroyed. Casting Current copies the struct, but the copy shares the same queue.
		IEnumerator enumerator = this._poolDictionary.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			this._returnData = (PoolDataStruct)enumerator.Current;
			while (this._returnData._queue.Count > 0)
			{
				UnityEngine.Object.Destroy(this._returnData._queue.Dequeue()._gameobject);
			}
			this._returnData._queue.Clear();
		}
		this._poolDictionary.Clear();
	}

	/// <summary>
	/// Each argument must be a boxed POOL_NAME, or the cast throws. Names to clear are collected
	/// first because removing entries while enumerating Values would make MoveNext throw.
	/// </summary>
	public void ClearAll(params object[] ignore)
	{
		List<POOL_NAME> ignoreList = new List<POOL_NAME>();
		List<POOL_NAME> clearList = new List<POOL_NAME>();
		for (int i = 0; i < ignore.Length; i++)
		{
			ignoreList.Add((POOL_NAME)ignore[i]);
		}
		IEnumerator enumerator = this._poolDictionary.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			this._returnData = (PoolDataStruct)enumerator.Current;
			bool isIgnored = false;
			for (int j = 0; j < ignoreList.Count; j++)
			{
				if (ignoreList[j].Equals(this._returnData._poolName))
				{
					isIgnored = true;
					break;
				}
			}
			if (!isIgnored)
			{
				clearList.Add(this._returnData._poolName);
			}
		}
		for (int k = 0; k < clearList.Count; k++)
		{
			while (this._poolDictionary[clearList[k]]._queue.Count > 0)
			{
				UnityEngine.Object.Destroy(this._poolDictionary[clearList[k]]._queue.Dequeue()._gameobject);
			}
			this._poolDictionary[clearList[k]]._queue.Clear();
			this._poolDictionary.Remove(clearList[k]);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
