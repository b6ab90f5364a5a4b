/*
 * Base class for pooled scene objects. Awake caches the GameObject and Transform and hides the
 * object. The virtual setup hooks do nothing or only move the object, and return it so calls can
 * chain. Each subclass must supply ObjectOn and ObjectOff.
 */
using System;
using UnityEngine;

public abstract class CObject : MonoBehaviour
{
	// Properties
	public GameObject _gameobject
	{
		get;
		private set;
	}

	public Transform _transform
	{
		get;
		private set;
	}

	public bool _isReturn
	{
		get;
		protected set;
	}

	public bool _isActive
	{
		get;
		protected set;
	}

	// Methods
	public virtual void Awake()
	{
		this._gameobject = base.gameObject;
		this._transform = base.transform;
		this._gameobject.SetActive(false);
	}

	public virtual CObject SetPosition(Vector3 position, Transform transform)
	{
		return this;
	}

	/// <summary>
	/// Only the position is applied here; index, cardNum and poolName are left for overrides to
	/// use.
	/// </summary>
	public virtual CObject SetPosition(Vector3 position, int index, int cardNum, POOL_NAME poolName)
	{
		this._transform.position = position;
		return this;
	}

	public virtual CObject SetPosition(Transform transform)
	{
		this._transform.position = transform.position;
		return this;
	}

	public virtual CObject InitHintCard(CCard card, Vector3 startPos, Vector3 endPos, int depth)
	{
		return this;
	}

	public virtual void InitHintChildCard(CHintCard card, string text, int depth, Vector3 localPos, int cardNum, POOL_NAME poolname)
	{
	}

	public virtual void InitFlyingPoint(Vector3 position, bool isLast)
	{
	}

	public virtual void SetEffectPosition(Vector3 position)
	{
	}

	public virtual void SetBuilding(Transform parent, float fillAmount)
	{
	}

	public virtual void SwitchActive(bool value)
	{
		this._gameobject.SetActive(value);
	}

	public virtual void SetShuffleCard(Vector3 start, Vector3 end, string backSprName, Action<bool> action, int depth)
	{
	}

	public abstract void ObjectOn();

	public abstract void ObjectOff();
}
