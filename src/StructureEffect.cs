/*
 * Attaches a pooled effect to a given transform at its origin with unit scale and activates it.
 * ObjectOff returns it to the pool named by its inspector-set _poolName.
 */
using UnityEngine;

public class StructureEffect : CObject
{
	public ParticleSystem _particle;
	public POOL_NAME _poolName;
	private GameObject _parent;

	public override void Awake()
	{
		base.Awake();
	}

	public override CObject SetPosition(Transform transform)
	{
		_parent = transform.gameObject;
		_transform.parent = transform;
		_transform.localPosition = Vector3.zero;
		_transform.localScale = Vector3.one;
		ObjectOn();
		return this;
	}

	public override void ObjectOn()
	{
		_gameobject.SetActive(true);
	}

	public override void SwitchActive(bool value)
	{
		base.SwitchActive(value);
	}

	public override void ObjectOff()
	{
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(_poolName, this);
	}
}
