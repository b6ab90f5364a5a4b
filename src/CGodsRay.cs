/*
 * Plays a pooled god-ray particle at a UI-camera point, mapped through viewport coordinates into
 * the main camera's world; ObjectOff returns it to the pool.
 */
using UnityEngine;

public class CGodsRay : CObject
{
	public ParticleSystem _particle;
	private Vector3 _position;
	
	public override void Awake()
	{
		base.Awake();
	}

	public override void SetEffectPosition(Vector3 position)
	{
		// The z set here decides the depth that WorldToViewportPoint returns, and
		// ViewportToWorldPoint then uses that depth as the distance in front of the main camera.
		position.z = 1.0f;

		_position =	SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.WorldToViewportPoint(position);
		_position = SingletonMonoBehaviour<StageManager>.Instance._mainCamera.ViewportToWorldPoint(_position);
		_transform.position = _position;

		ObjectOn();
	}

	public override void ObjectOn()
	{
		_gameobject.SetActive(true);
		_particle.Play();
	}

	public override void ObjectOff()
	{
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.GODSRAY, this);
	}
}
