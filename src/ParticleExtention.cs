/*
 * Plays a ParticleSystem once or in a loop and then hides its GameObject, optionally driving the
 * simulation with unscaled time. Play restarts the PlayParticle coroutine, Stop ends a looping
 * run, and _isPlaying reports whether a run is in progress.
 */
using System.Collections;
using UnityEngine;

public class ParticleExtention : MonoBehaviour
{
	// Fields
	private GameObject _gameobject;

	private ParticleSystem _particle;

	private bool _withChildren = true;

	private float _length;

	public bool _isUseTimeScale;

	public bool _playAutomaticaly;

	private IEnumerator _playProc;

	private bool _isLoop;

	// Properties
	public bool _isPlaying
	{
		get;
		private set;
	}

	// Methods
	private void Awake()
	{
		this._gameobject = base.gameObject;
		this._particle = this._gameobject.GetComponent<ParticleSystem>();
		if (null == this._particle)
		{
			return;
		}
		// The run length is the duration plus the constant start lifetime, for example 2 s + 1 s =
		// 3 s.
		this._length = this._particle.main.duration + this._particle.main.startLifetime.constant;
		this._isLoop = this._particle.main.loop;
		if (this._playAutomaticaly)
		{
			this._playProc = this.PlayParticle();
			this.StartCoroutine(this._playProc);
		}
	}

	public void Play()
	{
		// The object is activated first because Unity cannot start a coroutine on an inactive
		// GameObject. Any earlier run is stopped so that two runs never drive the same system.
		this._gameobject.SetActive(true);
		this._withChildren = true;
		if (this._playProc != null)
		{
			this.StopCoroutine(this._playProc);
		}
		this._playProc = this.PlayParticle();
		this.StartCoroutine(this._playProc);
	}

	public void Play(bool withChildren)
	{
		this._gameobject.SetActive(true);
		this._withChildren = withChildren;
		if (this._playProc != null)
		{
			this.StopCoroutine(this._playProc);
		}
		this._playProc = this.PlayParticle();
		this.StartCoroutine(this._playProc);
	}

	public void Stop()
	{
		this._isPlaying = false;
	}

	private IEnumerator PlayParticle()
	{
		float fs = 0f;
		this._isPlaying = true;
		// Unscaled mode steps the system by hand with Time.unscaledDeltaTime, so it keeps
		// animating when Time.timeScale is 0. The first Simulate call restarts the system and
		// later calls advance it.
		if (!this._isUseTimeScale)
		{
			if (this._isLoop)
			{
				this._particle.Simulate(Time.unscaledDeltaTime, this._withChildren, true);
				while (this._isPlaying)
				{
					this._particle.Simulate(Time.unscaledDeltaTime, this._withChildren, false);
					fs += Time.unscaledDeltaTime;
					if (fs >= this._length)
					{
						fs = 0f;
					}
					yield return null;
				}
			}
			else
			{
				this._particle.Simulate(Time.unscaledDeltaTime, this._withChildren, true);
				// A 3 s run at 60 frames per second takes about 181 frames. Stop does not end this
				// path or the scaled-time path.
				while (fs <= this._length)
				{
					this._particle.Simulate(Time.unscaledDeltaTime, this._withChildren, false);
					fs += Time.unscaledDeltaTime;
					yield return null;
				}
			}
		}
		else
		{
			this._particle.Play(this._withChildren);
			while (this._particle.isPlaying)
			{
				yield return null;
			}
		}
		this._playProc = null;
		this._isPlaying = false;
		this._particle.Stop();
		this._gameobject.SetActive(false);
		yield break;
	}
}
