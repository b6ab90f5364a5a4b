/*
 * Moves a pooled card back from a start to an end position on the card panel and plays a card
 * sound. It then reports completion by invoking the stored callback with true and returns itself
 * to the pool. SetShuffleCard stores every input before calling ObjectOn, which starts the move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CShuffleCard : CObject
{
	private Vector3 _start;
	private Vector3 _end;
	public UISprite _back;
	private System.Action<bool> _action;
	private AudioSource _audioSource;
	
	public override void Awake()
	{
		base.Awake();

		_audioSource = _transform.GetComponent<AudioSource>();
	}

	public override void SetShuffleCard(Vector3 start, Vector3 end, string backSprName, System.Action<bool> action, int depth)
	{
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		_transform.position = start;
		_transform.localScale = Vector3.one;
		_start = start;
		_end = end;
		_back.spriteName = backSprName;
		_back.depth = depth;
		_action = action;

		ObjectOn();
	}

	public override void ObjectOn()
	{
		_gameobject.SetActive(true);
		StartCoroutine("StartMove");
	}

	IEnumerator StartMove()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDOVER);
		float fs = 0.0f;
		while(fs < 1.0f)
		{
			// The 1.5 factor makes the move last about two thirds of a second. SpringLerp with
			// strength 5 eases toward _end rather than moving at constant speed, and no final snap
			// to _end follows.
			fs += Time.smoothDeltaTime * 1.5f;
			_transform.position = NGUIMath.SpringLerp(_start, _end, 5.0f, fs);
			yield return null;
		}

		// Invoked without a check, so SetShuffleCard must have been given a non-null callback.
		_action.Invoke(true);

		ObjectOff();
	}

	public override void ObjectOff()
	{
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.SHUFFLECARD, this);
	}
}
