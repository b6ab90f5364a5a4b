/*
 * Shows an animated hint built from a card. A pooled hint face copies the card's number and suit,
 * and one more pooled hint is stacked under it for each card in the card's child chain. It then
 * slides from the start to the end position while fading, and finally returns itself and all
 * stacked hints to their pools. InitHintCard sets up the root and calls InitHintChildCard on each
 * stacked hint, keeping them in _hintCard. Stacked hints are parented to the root's transform, so
 * only the root runs HintProc and the others travel with it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CHintCard : CObject
{
	private UIWidget _widget;
	/// <summary>
	/// Offset of the first stacked hint in the root's local space; each further one sits 35 lower,
	/// so the third is at y = -105.
	/// </summary>
	static private Vector3 _localPos = new Vector3(0.0f, -35.0f, 0.0f);
	List<CHintCard> _hintCard = new List<CHintCard>(13);
	StringBuilder _sb = new StringBuilder();

	public POOL_NAME _poolName;
	
	private Vector3 _startPos;
	private Vector3 _endPos;
	private UISprite _numberSpr;
	private UISprite _sprite;
	private float _speed = 1.0f;
	/// <summary>
	/// Index 0 tints diamonds and hearts, index 1 tints spades and clovers.
	/// </summary>
	static private Color[] _labelColor = new Color[] { new Color(0.8f, 0.067f, 0.2f, 1.0f), new Color(0.133f, 0.2f, 0.2f, 1.0f) };

	private bool _isChild;
	private CCard _child;
	private CHintCard _childHint;
	private Vector3 _calcLocalPos;
	private AudioSource _audioSource;

	private IEnumerator _hintProc;
	
	public override void Awake()
	{
		base.Awake();
		
		_widget = _transform.GetComponent<UIWidget>();
		_numberSpr = _transform.Find(string.Format("Number")).GetComponent<UISprite>();
		_sprite = _transform.Find(string.Format("Sprite")).GetComponent<UISprite>();
		_audioSource = _transform.GetComponent<AudioSource>();
	}

	public override CObject InitHintCard(CCard card, Vector3 startPos, Vector3 endPos, int depth)
	{
		_widget.alpha = 1.0f;
		_endPos = endPos;
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel.transform;
		_transform.position = startPos;
		_transform.localScale = Vector3.one;

		_numberSpr.spriteName = card._numberSpr.spriteName;
		_numberSpr.MakePixelPerfect();
		_sb.Length = 0;
		// Numbers above 10 pick a background sprite named by suit letter plus number, such as S12
		// for a spade 12; 10 and below use the bare letter, such as D. A pool name outside the
		// four suits leaves the builder empty and the number's tint unchanged.
		if(card._cardNum > 10)
		{
			switch (card._poolName)
			{
				case POOL_NAME.SPADE:
					_numberSpr.color = _labelColor[1];
					_sb.AppendFormat("S{0}", card._cardNum);
					break;
				case POOL_NAME.DIAMOND:
					_numberSpr.color = _labelColor[0];
					_sb.AppendFormat("D{0}", card._cardNum);
					break;
				case POOL_NAME.CLOVER:
					_numberSpr.color = _labelColor[1];
					_sb.AppendFormat("C{0}", card._cardNum);
					break;
				case POOL_NAME.HEART:
					_numberSpr.color = _labelColor[0];
					_sb.AppendFormat("H{0}", card._cardNum);
					break;
			}
		}
		else
		{
			switch (card._poolName)
			{
				case POOL_NAME.SPADE:
					_numberSpr.color = _labelColor[1];
					_sb.Append("S");
					break;
				case POOL_NAME.DIAMOND:
					_numberSpr.color = _labelColor[0];
					_sb.Append("D");
					break;
				case POOL_NAME.CLOVER:
					_numberSpr.color = _labelColor[1];
					_sb.Append("C");
					break;
				case POOL_NAME.HEART:
					_numberSpr.color = _labelColor[0];
					_sb.Append("H");
					break;
			}
		}
		_sprite.spriteName = _sb.ToString();
		// Widget, background and number take three consecutive depths so the number draws on top.
		// Each stacked hint starts 4 higher: a root at 10 uses 10 to 12, and its first stacked
		// hint uses 14 to 16.
		_widget.depth = depth;
		_sprite.depth = depth + 1;
		_numberSpr.depth = depth + 2;

		// Reset because a pooled instance may last have served as a stacked hint, which would stop
		// ObjectOn from starting the slide.
		_isChild = false;
		_calcLocalPos = _localPos;
		_child = card._childCard;
		// Follows _childCard links until null; a card with no child adds no stacked hints.
		while (_child != null)
		{
			depth += 4;
			switch (_child._poolName)
			{
				case POOL_NAME.SPADE:
					_childHint = (CHintCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.SPADEHINT);
					break;
				case POOL_NAME.DIAMOND:
					_childHint = (CHintCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.DIAMONDHINT);
					break;
				case POOL_NAME.CLOVER:
					_childHint = (CHintCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CLOVERHINT);
					break;
				case POOL_NAME.HEART:
					_childHint = (CHintCard)SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.HEARTHINT);
					break;
			}
			// Passes this root as parent along with the current offset, then records the hint so
			// ObjectOff can release it.
			_childHint.InitHintChildCard(this, _child._numberSpr.spriteName, depth, _calcLocalPos, _child._cardNum, _child._poolName);
			_hintCard.Add(_childHint);
			_child = _child._childCard;
			_calcLocalPos.y -= 35.0f;
		}

		ObjectOn();
		return this;
	}

	public override void InitHintChildCard(CHintCard card, string text, int depth, Vector3 localPos, int cardNum, POOL_NAME poolname)
	{
		_isChild = true;
		_widget.alpha = 1.0f;
		_transform.parent = card._transform;
		_transform.localScale = Vector3.one;
		_transform.localPosition = localPos;
		_numberSpr.spriteName = text;
		_numberSpr.MakePixelPerfect();
		_sb.Length = 0;
		if (cardNum > 10)
		{
			switch (poolname)
			{
				case POOL_NAME.SPADE:
					_numberSpr.color = _labelColor[1];
					_sb.AppendFormat("S{0}", cardNum);
					break;
				case POOL_NAME.DIAMOND:
					_numberSpr.color = _labelColor[0];
					_sb.AppendFormat("D{0}", cardNum);
					break;
				case POOL_NAME.CLOVER:
					_numberSpr.color = _labelColor[1];
					_sb.AppendFormat("C{0}", cardNum);
					break;
				case POOL_NAME.HEART:
					_numberSpr.color = _labelColor[0];
					_sb.AppendFormat("H{0}", cardNum);
					break;
			}
		}
		else
		{
			switch (poolname)
			{
				case POOL_NAME.SPADE:
					_numberSpr.color = _labelColor[1];
					_sb.Append("S");
					break;
				case POOL_NAME.DIAMOND:
					_numberSpr.color = _labelColor[0];
					_sb.Append("D");
					break;
				case POOL_NAME.CLOVER:
					_numberSpr.color = _labelColor[1];
					_sb.Append("C");
					break;
				case POOL_NAME.HEART:
					_numberSpr.color = _labelColor[0];
					_sb.Append("H");
					break;
			}
		}
		_sprite.spriteName = _sb.ToString();
		_widget.depth = depth;
		_sprite.depth = depth + 1;
		_numberSpr.depth = depth + 2;
		ObjectOn();
	}

	public override void ObjectOn()
	{
		_gameobject.SetActive(true);

		// Stacked hints start no coroutine since they move as children of the root's transform.
		if (!_isChild)
		{
			_hintProc = HintProc();
			StartCoroutine(_hintProc);
		}
	}

	IEnumerator HintProc()
	{
		_startPos = _transform.position;
		float fs = 0.0f;
		// fs grows by smoothed frame time, so the slide lasts about one second. The alpha value
		// runs from 1.5 down to 0.2 and stays above 1 until fs passes about 0.38.
		while (fs < 1.0f)
		{
			fs += Time.smoothDeltaTime;
			_transform.position = Vector3.Lerp(_startPos, _endPos, fs);
			_widget.alpha = Mathf.Lerp(1.5f, 0.2f, fs);
			yield return null;
		}
		_transform.position = _endPos;
		// Cleared before ObjectOff so it does not try to stop the coroutine that is making this
		// call.
		_hintProc = null;
		ObjectOff();
	}

	public override void ObjectOff()
	{
		// Stopping a running slide lets the root be released early without HintProc later calling
		// ObjectOff a second time.
		if (_hintProc != null)
		{
			StopCoroutine(_hintProc);
			_hintProc = null;
		}
		_transform.parent = null;
		// Stacked hints' own lists stay empty because InitHintChildCard adds nothing, so release
		// goes only one level deep. Clearing afterwards gives a reused root an empty list.
		for (int a = 0; a < _hintCard.Count; a++)
		{
			_hintCard[a].ObjectOff();
		}
		_hintCard.Clear();
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(_poolName, this);
	}
}
