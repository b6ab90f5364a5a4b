/*
 * Shows a pooled feedback object at a position under a given parent, replays its scale and alpha
 * tweens, and returns it to the pool after 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeedBackObject : CObject
{
	public TweenAlpha _tweenAlpha;
	public TweenScale _tweenScale;
	
	public override void Awake()
	{
		base.Awake();
	}

	public override void ObjectOn()
	{
		// Resetting first makes a reused instance start both tweens from the beginning, not where
		// its last use stopped.
		_tweenScale.ResetToBeginning();
		_tweenAlpha.ResetToBeginning();

		_gameobject.SetActive(true);
		_tweenScale.PlayForward();
		_tweenAlpha.PlayForward();

		StartCoroutine("DealyOff");
	}

	IEnumerator DealyOff()
	{
		float fs = 0.0f;
		while(fs < 0.2f)
		{
			// Unscaled time keeps the 0.2 second lifetime even when Time.timeScale is 0 or slowed.
			fs += Time.unscaledDeltaTime;
			yield return null;
		}
		ObjectOff();
	}

	public override void ObjectOff()
	{
		_transform.parent = null;
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.FEEDBACK, this);
	}

	public override CObject SetPosition(Vector3 position, Transform parent)
	{
		_transform.position = position;
		_transform.parent = parent;
		ObjectOn();
		return this;
	}
}
