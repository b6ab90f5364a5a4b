/*
 * Flies a pooled point sprite from a given position to the current building's target point,
 * pulsing its scale up and back down while fading it. On arrival it triggers the building's
 * animation and plays a point sound, then releases itself once the sound's length has passed. The
 * point flagged as last notifies the in-game UI when it is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingPoint : CObject
{
	public UISprite _pointSpr;

	private static Vector3 _startScale = Vector3.one;
	private static Vector3 _endScale = new Vector3(2.0f, 2.0f, 2.0f);

	private Vector3 _start; 
	private Vector3 _end;
	private static float _speed = 2.0f;
	private AudioSource _audioSource;

	private bool _isLast;

	public override void Awake()
	{
		base.Awake();
		// Parented to the top info panel once at creation; reuse from the pool keeps this parent.
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._topInfoPanelTr;

		_audioSource = _transform.GetComponent<AudioSource>();
	}

	public override void InitFlyingPoint(Vector3 position, bool isLast)
	{
		_isLast = isLast;
		_pointSpr.alpha = 1.0f;
		_start = _transform.position = position;
		_end = SingletonMonoBehaviour<UIVillage>.Instance._currentAge._building._flyingPointPos;
		_transform.localScale = _startScale;
		ObjectOn();
	}

	public override void ObjectOn()
	{
		_pointSpr.enabled = true;
		_gameobject.SetActive(true);
		StartCoroutine("FlyingProc");
	}

	IEnumerator FlyingProc()
	{
		float fs = 0.0f;
		float lerpFs = 0.0f;
		bool isHalf = false;
		float deltaTime = 0.0f;
		Vector3 start = _startScale;
		Vector3 end = _endScale;
		while (fs < 1.0f)
		{
			deltaTime = Time.smoothDeltaTime;
			fs += deltaTime * _speed;
			// At speed 2 the flight takes about half a second. Scale runs at double rate, so each
			// half of the flight gets its own full spring: 1 to 2 before the midpoint, then 2 back
			// to 1.
			lerpFs += deltaTime * _speed * 2.0f;
			_transform.position = Vector3.Lerp(_start, _end, fs);
			_transform.localScale = NGUIMath.SpringLerp(start, end, 1.0f, lerpFs);

			// At fs 0.5 the scale spring restarts with its ends swapped, a single time per flight.
			if(fs >= 0.5f && isHalf == false)
			{
				isHalf = true;
				start = _endScale;
				end = _startScale;
				lerpFs = 0.0f;
			}
			// Alpha springs from 3 down toward 0.5 with strength 2 over the whole flight.
			_pointSpr.alpha = NGUIMath.SpringLerp(3.0f, 0.5f, 2.0f, fs);
			yield return null;
		}

		if (null != SingletonMonoBehaviour<UIVillage>.Instance._currentAge._building)
		{
			SingletonMonoBehaviour<UIVillage>.Instance._currentAge._building.PlayAni(_isLast);
		}

		// The sprite is hidden, but the object stays active for the clip length returned by
		// PlayOneshot, so pooling does not cut the sound off.
		float length = SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.POINT);
		_pointSpr.enabled = false;
		fs = 0.0f;
		while (fs < length)
		{
			fs += Time.deltaTime;
			yield return null;
		}
		ObjectOff();
	}

	public override void ObjectOff()
	{
		// Only the point flagged last in InitFlyingPoint calls SetFlyingPointEnd.
		if(_isLast)
		{
			SingletonMonoBehaviour<IngameUIController>.Instance.SetFlyingPointEnd();
		}
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.FLYINGPOINT, this);
	}
}
