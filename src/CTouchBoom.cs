/*
 * Plays a pooled tap-burst particle at a UI-camera point mapped into the main camera's world, and
 * returns itself to the pool once the particle stops playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CTouchBoom : CObject
{
	public ParticleSystem _particle;
	private Vector3 _position;
	
	public override void Awake()
	{
		base.Awake();
	}

	public override void SetEffectPosition(Vector3 position)
	{
		position.z = 1.0f;

		_position =	SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.WorldToViewportPoint(position);
		_position = SingletonMonoBehaviour<StageManager>.Instance._mainCamera.ViewportToWorldPoint(_position);
		_transform.position = _position;

		ObjectOn();
	}

	public override void ObjectOn()
	{
		_gameobject.SetActive(true);
		StartCoroutine("DelayOff");
	}

	IEnumerator DelayOff()
	{
		_particle.Play();
		// Waits one frame at a time until the system reports it is no longer playing; a looping
		// system would keep the effect out of the pool.
		while (_particle.isPlaying)
		{
			yield return null;
		}
		ObjectOff();
	}

	public override void ObjectOff()
	{
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.TOUCHBOOM, this);
	}
}
