/*
 * Plays the win sequence. It hides the current village age, starts the color-paper effect and
 * scales in the win sprite. It then opens a popup and deals an inner and an outer ring of cards
 * outward, each ring spinning once dealt. When StopResultCard clears _isRotation, the spins and
 * the final wait end, everything is hidden and the village age is shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultCard : SingletonMonoBehaviour<ResultCard>
{
	public GameObject _popup;
	public Transform _in;
	public Transform _out;

	private UIPanel _inPanel;
	private UIPanel _outPanel;

	public Transform[] _inTr;
	public UISprite[] _inSpr;
	public UISprite[] _inNumberSpr;
	public Transform[] _outTr;
	public UISprite[] _outSpr;
	public UISprite[] _outNumberSpr;

	/// <summary>
	/// Set true when the sequence starts and false by StopResultCard; both spin loops and the final
	/// wait poll it.
	/// </summary>
	private bool _isRotation = false;
	/// <summary>
	/// This zero vector is also the ring centre every card starts from.
	/// </summary>
	private Vector3 _startScale = Vector3.zero;
	private Vector3 _endScale = new Vector3(0.8f, 0.8f, 0.8f);
	private Vector3 _inRot = new Vector3(0.0f, 0.0f, 1.0f);
	private Vector3 _outRot = new Vector3(0.0f, 0.0f, -1.0f);

	private List<Vector3> _inDescPoses = new List<Vector3>();
	private List<Vector3> _outDescPoses = new List<Vector3>();

	protected override void Awake()
	{
		base.Awake();
		_inPanel = _in.GetComponent<UIPanel>();
		_outPanel = _out.GetComponent<UIPanel>();
	}

	public void StartResultCard()
	{
		StartCoroutine("StartResultCardProc");
	}

	/// <summary>
	/// If this runs before the rings are dealt, dealing still finishes, but each spin ends on its
	/// first check and the popup closes right after.
	/// </summary>
	public void StopResultCard()
	{
		SingletonMonoBehaviour<IngameUIController>.Instance._youWinAni.Stop();
		SingletonMonoBehaviour<IngameUIController>.Instance._youWinSpr.enabled = false;
		_isRotation = false;
	}

	IEnumerator StartResultCardProc()
	{
		SingletonMonoBehaviour<UIVillage>.Instance._currentAge._object.SetActive(false);
		
		SingletonMonoBehaviour<IngameUIController>.Instance._colorPaper.Play();
		_isRotation = true;
		_in.rotation = Quaternion.identity;
		_out.rotation = Quaternion.identity;

		// Each step waits for the previous coroutine to finish: win sprite, then inner ring, then
		// outer ring.
		yield return StartCoroutine("YouWinProc");

		_popup.SetActive(true);

		yield return StartCoroutine("InCard");
		yield return StartCoroutine("OutCard");

		while(_isRotation)
		{
			yield return null;
		}

		SingletonMonoBehaviour<UIVillage>.Instance._currentAge._object.SetActive(true);

		_in.gameObject.SetActive(false);
		_out.gameObject.SetActive(false);

		_popup.SetActive(false);
	}

	IEnumerator RotateIn()
	{
		while(_isRotation)
		{
			_inPanel.cachedTransform.Rotate(_inRot * Time.deltaTime * 20.0f);
			yield return null;
		}
	}

	IEnumerator RotateOut()
	{
		while(_isRotation)
		{
			// Spins opposite to the inner ring at the same 20 degrees per second.
			_outPanel.cachedTransform.Rotate(_outRot * Time.deltaTime * 20.0f);
			yield return null;
		}
	}
	
	IEnumerator YouWinProc()
	{
		SingletonMonoBehaviour<IngameUIController>.Instance._youWinSpr.transform.localScale = _startScale;
		SingletonMonoBehaviour<IngameUIController>.Instance._youWinSpr.enabled = true;
		float fs = 0.0f;
		
		while(fs < 1.0f)
		{
			// At a factor of 10 the win sprite grows to full size in about 0.1 seconds.
			fs += Time.deltaTime * 10.0f;
			SingletonMonoBehaviour<IngameUIController>.Instance._youWinSpr.transform.localScale = Vector3.Lerp(_startScale, _endScale, fs);
			yield return null;
		}
		
		SingletonMonoBehaviour<IngameUIController>.Instance._youWinSpr.transform.localScale = _endScale;

		SingletonMonoBehaviour<IngameUIController>.Instance._youWinAni.Play();
	}

	IEnumerator InCard()
	{
		_inDescPoses.Clear();
		// Cards are spread evenly around a circle: with 8 cards the angle is 45, and card a is
		// turned by -45·a degrees.
		float angle = 360.0f / _inTr.Length;
		int startDepth = 0;
		for (int a = 0; a < _inTr.Length; a++)
		{
			_inTr[a].localPosition = _startScale;
			_inTr[a].localRotation = Quaternion.Euler(0.0f, 0.0f, -(a * angle));
			// Depths count up in pairs from 0, each card sprite directly below its number.
			_inSpr[a].depth = startDepth++;
			_inNumberSpr[a].depth = startDepth++;
			// Read after the rotation is set, so each card's target lies along its own turned up
			// direction at distance 230.
			_inDescPoses.Add(_inTr[a].up * 230.0f);
			_inTr[a].gameObject.SetActive(false);
		}

		_in.gameObject.SetActive(true);
		int index = 0;
		float fs = 0.0f;
		while (index < _inTr.Length)
		{
			fs = 0.0f;
			_inTr[index].gameObject.SetActive(true);
			while (fs < 1.0f)
			{
				// At 50 per second each card arrives in about 0.02 seconds, so cards appear one
				// after another at roughly a frame each.
				fs += Time.deltaTime * 50.0f;
				_inTr[index].localPosition = Vector3.Lerp(_startScale, _inDescPoses[index], fs);
				yield return null;
			}
			_inTr[index].localPosition = _inDescPoses[index];

			index++;
		}
		// Started without waiting, so the inner ring keeps spinning while the outer ring is dealt.
		StartCoroutine("RotateIn");
	}

	IEnumerator OutCard()
	{
		_outDescPoses.Clear();
		float angle = 360.0f / _outTr.Length;
		// Outer depths start at 200 so its cards draw above the inner ring's.
		int startDepth = 200;
		for (int a = 0; a < _outTr.Length; a++)
		{
			_outTr[a].localPosition = _startScale;
			_outTr[a].rotation = Quaternion.Euler(0.0f, 0.0f, -(a * angle));
			_outSpr[a].depth = startDepth++;
			_outNumberSpr[a].depth = startDepth++;
			_outDescPoses.Add(_outTr[a].up * 350.0f);
			_outTr[a].gameObject.SetActive(false);
		}

		_out.gameObject.SetActive(true);
		// The outer ring is dealt from the last card back to the first, the reverse of the inner
		// ring.
		int index = _outTr.Length - 1;
		float fs = 0.0f;
		while (index >= 0)
		{
			fs = 0.0f;
			_outTr[index].gameObject.SetActive(true);
			while(fs < 1.0f)
			{
				fs += Time.deltaTime * 50.0f;
				_outTr[index].localPosition = Vector3.Lerp(_startScale, _outDescPoses[index], fs);
				yield return null;
			}

			_outTr[index].localPosition = _outDescPoses[index];

			index--;
		}
		StartCoroutine("RotateOut");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
