/*
 * A draggable playing card in a solitaire-style layout, which drives every one of its own moves
 * with coroutines that interpolate its position over several frames. Each card keeps links to a
 * parent card, a child card and the base slot it rests on. A press lifts it and a drag makes it
 * follow the pointer. Trigger contacts pick a legal target, and the release either snaps the card
 * onto that target or animates it back. Each committed move builds a MOVE_INFO record and hands it
 * to CardManager; the UndoCard coroutines take such records and replay the move in reverse, while
 * CardLineCalc, the list-moving calls and SetCardProcessing keep the manager's state in step with
 * the card's.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Cards form chains: _parentCard and _childCard link each card to the one it covers and the one
/// covering it, and the card that rests directly on a slot holds _cardBasePos or _cardResultPos.
/// Depth, status and shake changes travel down the chain through recursive calls, so acting on one
/// card carries every card stacked on it.
/// </summary>
public class CCard : CObject {
	/// <summary>
	/// Number-sprite tints chosen in ObjectOn: index 0 for diamond and heart, index 1 for spade and
	/// clover.
	/// </summary>
	private static Color[] _labelColor = new Color[] {
		new Color(0.8f, 0.067f, 0.2f, 1f),
		new Color(0.133f, 0.2f, 0.2f, 1f)
	};
	private static Vector3 _localScale = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Local offset of a child under a face-up parent on a bottom line, used by SetParent,
	/// AutoMoveToCard and UndoProc.
	/// </summary>
	private static Vector3 _childPosition = new Vector3(0f, -35f, 0f);
	/// <summary>
	/// Smaller offset used when the parent is face down, so face-down cards overlap more tightly
	/// than face-up ones.
	/// </summary>
	private static Vector3 _childBackPosition = new Vector3(0f, -15f, 0f);
	/// <summary>
	/// Zero vector, used both as the forward rotation and as the zero local offset of a card
	/// stacked on a result pile.
	/// </summary>
	private static Vector3 _forwardRot = Vector3.zero;
	/// <summary>
	/// Half turn about Y; the flip coroutines interpolate from this rotation to the forward one.
	/// </summary>
	private static Vector3 _backRot = new Vector3(0f, 180f, 0f);
	private static string _aniName = "CardShake";
	private static Quaternion _forwardQuaternion = Quaternion.Euler(_forwardRot);
	private static Quaternion _backwardQuaternion = Quaternion.Euler(_backRot);
	/// <summary>
	/// Cleared with Length = 0 and reused to build each sprite name the card needs.
	/// </summary>
	private StringBuilder _sb = new StringBuilder();
	/// <summary>
	/// Progress rate per second for move coroutines: fs grows by smoothDeltaTime * _speed until it
	/// reaches 1. At 4 a move takes about 0.25 s, at 5 (set by SetPosition) about 0.2 s, and at 10
	/// (set in complete mode) about 0.1 s.
	/// </summary>
	private float _speed = 4f;
	/// <summary>
	/// Strength passed to NGUIMath.SpringLerp for most moves; a larger value pulls the card toward
	/// its target sooner within the same progress range.
	/// </summary>
	private float _spring = 4f;
	/// <summary>
	/// Flip rate: at 15 a rotation completes in about 1/15 s, roughly four frames at 60 fps.
	/// </summary>
	private float _rotSpeed = 15f;
	/// <summary>
	/// Rate for the opening deal in CardFirstEvent; at 12 each leg lasts about 1/12 s.
	/// </summary>
	private float _startSpeed = 12f;
	private float _startSpring = 4f;
	/// <summary>
	/// Offset from the pointer's world point to the card at press time. Dragging keeps this offset,
	/// so the grab point stays under the pointer instead of the card's centre jumping to it.
	/// </summary>
	private Vector3 _moveDelta;
	private UISprite _cardSpr;
	private UISprite _backSpr;
	private Collider _collider;
	/// <summary>
	/// Card this one is stacked on; null when the card rests on a base slot or sits in the appear
	/// area.
	/// </summary>
	public  CCard _parentCard;
	/// <summary>
	/// Card stacked on this one; SetDepth, Shake, SetStatus and GetCardCountInChildren walk down
	/// this link.
	/// </summary>
	public CCard _childCard;
	/// <summary>
	/// Bottom-line base slot this card rests on directly, if any.
	/// </summary>
	public CardBasePos _cardBasePos;
	/// <summary>
	/// Result base slot this card rests on directly, if any.
	/// </summary>
	public CardBasePos _cardResultPos;
	/// <summary>
	/// Scratch reference, used only while OnTriggerEnter checks a touched card.
	/// </summary>
	private CCard _checkTriggerCard;
	/// <summary>
	/// Bottom base found by trigger as a drop target; only a card numbered 13 sets it.
	/// </summary>
	private CardBasePos _checkBasePos;
	/// <summary>
	/// Result base found by trigger as a drop target; only a card numbered 1 sets it.
	/// </summary>
	private CardBasePos _checkResultBasePos;
	/// <summary>
	/// World position a card returns to when a release lands on no target. It is set on press and
	/// by each deal or undo move.
	/// </summary>
	private Vector3 _prePosition;
	/// <summary>
	/// Collider tags that OnTriggerEnter switches on.
	/// </summary>
	private const string CARD = "Card";
	private const string BOTBASE = "BotBase";
	private const string UPBASE = "UpBase";
// DEFINES
	private const string _one = "1";
	private const string _eleven = "11";
	private const string _twelve = "12";
	private const string _thirteen = "13";
	public AudioSource _audioSource {
		get; private set;
	}
	public UISprite _numberSpr {
		get; private set;
	}
	public POOL_NAME _poolName;
	public CARD_STATUS _status {
		get; private set;
	}
	public CARD_POSITION _position {
		get; private set;
	}
	public CARD_LINE _cardLine {
		get; private set;
	}
	public int _index {
		get; private set;
	}
	public int _depth {
		get; private set;
	}
	public int _cardNum {
		get; private set;
	}
	/// <summary>
	/// Drop target card chosen by OnTriggerEnter, or passed to MoveToCard. On release, OnPress
	/// snaps onto it only when the card is within range.
	/// </summary>
	public CCard _currentParentCard {
		get; private set;
	}
	/// <summary>
	/// Depth to restore after a lift or move, since lifting raises the card to depth 200.
	/// </summary>
	public int _preDepth {
		get; private set;
	}
	/// <summary>
	/// Whether the card may be pressed, dragged or chosen as a target. A result card covered by
	/// another is set false, and a flipped card becomes true when RotateForward ends.
	/// </summary>
	public bool _isActiveCard {
		get; private set;
	}
	/// <summary>
	/// Set by OnDrag. A release with no drag counts as a tap and is offered to CheckAutoMove.
	/// </summary>
	private bool _isOnDrag;
	/// <summary>
	/// The running MoveBackProc, if any; checked so that a second release cannot start a second
	/// return.
	/// </summary>
	private IEnumerator _movdBackProc;
	private Animation _ani;
	private float _smoothDeltaTime;
	/// <summary>
	/// True between an accepted press and its release; the release branch does nothing unless this
	/// is set.
	/// </summary>
	private bool _isOnPress;
	/// <summary>
	/// Looks up the face, back and number sprites under the "Card" child, the Animation on that
	/// child, and the collider and audio source on the card itself. Every other method relies on
	/// these lookups having found their components.
	/// </summary>
	public override void Awake() {
		base.Awake();
		_cardSpr = _transform.Find(string.Format("Card/{0}", "Sprite")).GetComponent<UISprite>();
		_backSpr = _transform.Find(string.Format("Card/{0}", "Back")).GetComponent<UISprite>();
		_numberSpr = _transform.Find(string.Format("Card/{0}", "Number")).GetComponent<UISprite>();
		_ani = _transform.Find(string.Format("{0}", CARD)).GetComponent<Animation>();
		_collider = _transform.GetComponent<Collider>();
		_audioSource = _transform.GetComponent<AudioSource>();
	}
	/// <summary>
	/// Restores a card from saved state without animation. Parent, child and base links are not
	/// touched here, so they must be rebuilt separately. The layering matches SetDepth but is
	/// applied to this card only, not down a chain.
	/// </summary>
	public void SetSavedData(SAVE_CARD_INFO info) {
		_poolName = info._poolName;
		_collider.isTrigger = false;
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		_transform.localScale = _localScale;
		_index = info._index;
		_isActive = info._isActive;
		_cardNum = info._cardNum;
		_depth = info._depth;
		_preDepth = info._preDepth;
		_status = info._status;
		_position = info._position;
		_cardLine = info._line;
		_isActiveCard = info._isActiveCard;
		_sb.Length = 0;
		// The number sprite is named by the plain number; card 7 uses sprite "7".
		_sb.AppendFormat("{0}", _cardNum);
		_numberSpr.spriteName = _sb.ToString();
		_numberSpr.MakePixelPerfect();
		_cardSpr.depth = _depth + 1;
		_numberSpr.depth = _depth + 2;
		// A face-down card puts the back sprite above face and number (depth + 3). A face-up card
		// puts it under them at the base depth.
		switch (_status) {
		case CARD_STATUS.BACK:
			_backSpr.depth = _depth + 3;
			break;
		case CARD_STATUS.FRONT:
			_backSpr.depth = _depth;
			break;
		}
		ObjectOn();
	}
	/// <summary>
	/// Prepares a pooled card for a fresh deal. It clears the links and the line, puts the card
	/// under the card panel at the given local position with no rotation and depth 0, and lets
	/// ObjectOn pick its sprites. It returns the card itself through the pool's CObject interface.
	/// </summary>
	public override CObject SetPosition(Vector3 position, int index, int cardNum, POOL_NAME poolName) {
		_poolName = poolName;
		_collider.isTrigger = false;
		_speed = 5f;
		_cardLine = CARD_LINE.NONE;
		SetDepth(0);
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		_transform.localScale = _localScale;
		_parentCard = null;
		_cardBasePos = null;
		_cardResultPos = null;
		_index = index;
		_cardNum = cardNum;
		_sb.Length = 0;
		_sb.AppendFormat("{0}", _cardNum);
		_numberSpr.spriteName = _sb.ToString();
		_numberSpr.MakePixelPerfect();
		_transform.localPosition = position;
		_transform.rotation = Quaternion.identity;
		_preDepth = _depth = 0;
		SetDepth(_depth);
		ObjectOn();
		return this;
	}
	/// <summary>
	/// Restarts the card's animation even mid-play, then shakes every card stacked on this one.
	/// </summary>
	public void Shake() {
		if (_ani.isPlaying) {
			_ani.Stop();
		}
		_ani.Play();
		if (null != _childCard) {
			_childCard.Shake();
		}
	}
	public void SetActiveCard(bool value) {
		_isActiveCard = value;
	}
	/// <summary>
	/// Moves this card and, through the recursive call, every card stacked on it to a new status,
	/// position and line. With moveList, the manager's check and card lists are updated from the
	/// current _position and _cardLine before those fields change, so this order must be kept. Each
	/// child repeats the same list move for itself.
	/// </summary>
	public void SetStatus(CARD_STATUS status, CARD_POSITION position, CARD_LINE cardLine, bool moveList = true) {
		if (moveList) {
			MoveCheckCard(status, position, _cardLine, cardLine, false);
			SingletonMonoBehaviour<CardManager>.Instance.MoveCardList(_position, position, _index);
		}
		_status = status;
		_cardLine = cardLine;
		_position = position;
		if (null != _childCard) {
			_childCard.SetStatus(status, position, cardLine);	
		}
	}
	/// <summary>
	/// Variant that moves only this card's list entry and status; children keep their fields. With
	/// checkCard, MoveCheckCard walks every stacked card's check-list entry from the old line to
	/// the new one, and the line is updated here. Calls whose third argument is a CARD_LINE bind to
	/// the other overload.
	/// </summary>
	public void SetStatus(CARD_STATUS status, CARD_POSITION position, bool moveList = true, bool checkCard = false, CARD_LINE cardline = CARD_LINE.ONE) {
		if (checkCard) {
			MoveCheckCard(status, position, _cardLine, cardline, true);
			_cardLine = cardline;
		}
		if (moveList) {
			SingletonMonoBehaviour<CardManager>.Instance.MoveCardList(_position, position, _index);
		}
		_status = status;
		_position = position;
	}
	/// <summary>
	/// Asks the manager to move this card's check-list entry from its current position and preLine
	/// to the new position and curLine. With checkChild it repeats this for each card down the
	/// chain, using the same lines.
	/// </summary>
	public void MoveCheckCard(CARD_STATUS status, CARD_POSITION position, CARD_LINE preLine, CARD_LINE curLine, bool checkChild) {
		SingletonMonoBehaviour<CardManager>.Instance.MoveCheckCardList(_position, position, _index, preLine, curLine);
		if (checkChild && null != _childCard) {
			_childCard.MoveCheckCard(status, position, preLine, curLine, checkChild);
		}
	}
	/// <summary>
	/// Stacks this card on a card, linking both ways and reparenting the transform so the card
	/// follows its parent. With setPos it also takes the offset for the parent's place: 35 units
	/// below a face-up bottom parent, or 15 below a face-down one. On a result pile it sits exactly
	/// on the parent, which becomes inactive so only the top result card can be taken. Its depth
	/// becomes the parent's depth + 4.
	/// </summary>
	public void SetParent(CCard card, bool setPos = true) {
		_parentCard = card;
		_parentCard.SetChildCard(this);
		_transform.parent = _parentCard._transform;
		if (setPos) {
			switch (_parentCard._position) {
			case CARD_POSITION.BOTTOM:
				switch (_parentCard._status) {
				case CARD_STATUS.BACK:
					_transform.localPosition = _childBackPosition;
					break;
				case CARD_STATUS.FRONT:
					_transform.localPosition = _childPosition;
					break;
				}
				break;
			case CARD_POSITION.RESULT:
				_transform.localPosition = _forwardRot;
				_parentCard.SetActiveCard(false);
				break;
			}
			SetDepth(_parentCard._depth + 4);
		}
	}
	/// <summary>
	/// Undo counterpart of SetParent: it links and reparents the card but leaves its position to
	/// the undo animation.
	/// </summary>
	private void UndoSetParent(CCard card) {
		_parentCard = card;
		_parentCard.SetChildCard(this);
		_transform.parent = _parentCard._transform;
		SetDepth(_parentCard._depth + 4);
	}
	/// <summary>
	/// Undo counterpart of the base-slot SetParent: it links the card and resets its depth to 0,
	/// while the calling coroutine animates the position.
	/// </summary>
	private void UndoSetParent(CardBasePos basePos, CARD_POSITION position) {
		switch (position) {
		case CARD_POSITION.BOTTOM:
			_cardBasePos = basePos;
			_cardBasePos.SetChildCard(this);
			SetDepth(0);
			break;
		case CARD_POSITION.RESULT:
			_cardResultPos = basePos;
			_cardResultPos.SetChildCard(this);
			_cardResultPos.SetResultCard(true);
			SetDepth(0);
			break;
		}
	}
	/// <summary>
	/// Lays the card on a base slot. A bottom base becomes _cardBasePos; a result base becomes
	/// _cardResultPos and is flagged as holding a result card. With setPos the card jumps to the
	/// slot at depth 0, while animated moves pass false and place the card themselves.
	/// </summary>
	public void SetParent(CardBasePos basePos, CARD_POSITION position, bool setPos = true) {
		switch (position) {
		case CARD_POSITION.BOTTOM:
			_cardBasePos = basePos;
			_cardBasePos.SetChildCard(this);
			if (setPos) {
				_transform.position = _cardBasePos._transform.position;
				SetDepth(0);
			}
			break;
		case CARD_POSITION.RESULT:
			_cardResultPos = basePos;
			_cardResultPos.SetChildCard(this);
			_cardResultPos.SetResultCard(true);
			if (setPos) {
				_transform.position = _cardResultPos._transform.position;
				SetDepth(0);
			}
			break;
		}
	}
	/// <summary>
	/// Links the card for the opening deal but places it at the deck position. CardFirstEvent later
	/// animates it from there, so this must be called first.
	/// </summary>
	public void SetStartGameParent(CCard card) {
		_parentCard = card;
		_parentCard.SetChildCard(this);
		_transform.position = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
		SetDepth(0);
	}
	/// <summary>
	/// Same as above for a card dealt onto a bottom base; the depth is left for CardFirstEvent to
	/// set.
	/// </summary>
	public void SetStartGameParent(CardBasePos basePos) {
		_cardBasePos = basePos;
		_cardBasePos.SetChildCard(this);
		_transform.position = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
	}
	/// <summary>
	/// Start and end points of the current move, overwritten by each move coroutine.
	/// </summary>
	private Vector3 _start;
	private Vector3 _end;
	/// <summary>
	/// Opening-deal animation. A card with a base slot slides in world space from its current place
	/// to the slot at depth 0. A card with a parent is reparented and slides in local space to the
	/// face-down child offset at the parent's depth + 4. After each loop the card is snapped to the
	/// exact end, and a move sound plays last.
	/// </summary>
	public IEnumerator CardFirstEvent() {
		float fs = 0f;
		_start = _transform.position;
		_end = _forwardRot;
		if (null != _cardBasePos) {
			SetDepth(0);
			_end = _cardBasePos._transform.position;
			while (fs < 1f) {
				fs += Time.smoothDeltaTime * _startSpeed;
				_transform.position = NGUIMath.SpringLerp(_start, _end, _startSpring, fs);
				yield return null;
			}
			_transform.position = _end;
		}
		if (null != _parentCard) {
			_transform.parent = _parentCard._transform;
			_start = _transform.localPosition;
			_end = _childBackPosition;
			SetDepth(_parentCard._depth + 4);
			while (fs < 1f) {
				fs += Time.smoothDeltaTime * _startSpeed;
				_transform.localPosition = NGUIMath.SpringLerp(_start, _end, _startSpring, fs);
				yield return null;
			}
			_transform.localPosition = _end;
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
	}
	public void SetChildCard(CCard card) {
		_childCard = card;
	}
	/// <summary>
	/// Called when the card on top leaves. A result card becomes pickable again, and a face-down
	/// card is flipped face up by RotateForward; move records set _parentIsBack for this case so
	/// undo can turn it back.
	/// </summary>
	public void RemoveChild() {
		_childCard = null;
		if (_position == CARD_POSITION.RESULT) {
			SetActiveCard(true);
		}
		if (_status == CARD_STATUS.BACK) {
			StartCoroutine("RotateForward");	
		}
	}
	/// <summary>
	/// Flips the card from back to front. Status becomes FRONT at once, but the back sprite drops
	/// under the face only at the halfway point (fs ≥ 0.5), so the back keeps covering the face
	/// until the card is edge-on. At the end the card becomes active and SetScore(10) is called.
	/// </summary>
	IEnumerator RotateForward() {
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _rotSpeed;
			_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				_backSpr.depth = _depth;
			}
			yield return null;
		}
		_transform.rotation = _forwardQuaternion;
		SetActiveCard(true);
		SingletonMonoBehaviour<StageManager>.Instance.SetScore(10);
	}
	/// <summary>
	/// Gives each card a block of four depths: face at depth + 1, number at + 2, back at + 3 when
	/// face down or at depth itself when face up, and any child starting at depth + 4. For example,
	/// depth 8 gives face 9, number 10, back 11 or 8, and a child at 12. NGUI draws higher depths
	/// on top, so each card stays above the one it covers.
	/// </summary>
	public void SetDepth(int depth) {
		_depth = depth;
		_cardSpr.depth = _depth + 1;
		_numberSpr.depth = _depth + 2;
		switch (_status) {
		case CARD_STATUS.BACK:
			_backSpr.depth = _depth + 3;
			break;
		case CARD_STATUS.FRONT:
			_backSpr.depth = _depth;
			break;
		}
		if (null != _childCard) {
			_childCard.SetDepth(_depth + 4);	
		}
	}
	/// <summary>
	/// Picks a drop target while the held card's trigger collider touches another collider. It runs
	/// only when the manager allows it and this card is the clicked one. A touched card ends in
	/// _currentParentCard only if it passes every rule, and a touched base ends in
	/// _checkResultBasePos or _checkBasePos. A rejected contact leaves earlier picks as they were.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		if (false == SingletonMonoBehaviour<CardManager>.Instance._canAutoCheckClick) {
			return;
		}
		if (SingletonMonoBehaviour<CardManager>.Instance._currentClickCardIndex != _index) {
			return;
		}
		switch (col.tag) {
		case CARD:
			_checkTriggerCard = col.GetComponent<CCard>();
			// A touched card must be active; a covered result card or an unflipped card is
			// refused.
			if (_checkTriggerCard._isActiveCard == false) {
				_checkTriggerCard = null;
				return;
			}
			// Position rules: a card from the appear area (TOP) or a bottom line may go on a
			// result pile only with the same pool and exactly one higher, e.g. a 5 on a 4. A
			// bottom target must have no child, and a bottom card cannot target another card on
			// its own line. A result card can only return to a childless bottom card.
			switch (_position) {
			case CARD_POSITION.TOP:
				switch (_checkTriggerCard._position) {
				case CARD_POSITION.TOP:
					return;
				case CARD_POSITION.RESULT:
					if (_poolName != _checkTriggerCard._poolName) {
						_checkTriggerCard = null;
						return;
					}
					if (_cardNum != _checkTriggerCard._cardNum + 1) {
						_checkTriggerCard = null;
						return;
					}
					_currentParentCard = _checkTriggerCard;
					return;
				case CARD_POSITION.BOTTOM:
					if (null != _checkTriggerCard._childCard) {
						_checkTriggerCard = null;
						return;
					}
					break;
				}
				break;
			case CARD_POSITION.BOTTOM:
				switch (_checkTriggerCard._position) {
				case CARD_POSITION.TOP:
					return;
				case CARD_POSITION.BOTTOM:
					if (_checkTriggerCard._cardLine == _cardLine) {
						_checkTriggerCard = null;
						return;
					}
					if (null != _checkTriggerCard._childCard) {
						_checkTriggerCard = null;
						return;
					}
					break;
				case CARD_POSITION.RESULT:
					// A bottom card with cards stacked on it cannot go onto a result pile; only a
					// single card can.
					if (_poolName != _checkTriggerCard._poolName || null != _childCard) {
						_checkTriggerCard = null;
						return;
					}
					if (_cardNum != _checkTriggerCard._cardNum + 1) {
						_checkTriggerCard = null;
						return;
					}
					_currentParentCard = _checkTriggerCard;
					return;
				}
				break;
			case CARD_POSITION.RESULT:
				switch (_checkTriggerCard._position) {
				case CARD_POSITION.TOP:
				case CARD_POSITION.RESULT:
					_checkTriggerCard = null;
					return;
				case CARD_POSITION.BOTTOM:
					if (null != _checkTriggerCard._childCard) {
						_checkTriggerCard = null;
						return;
					}
					break;
				}
				break;
			}
			// Face-down target cards are refused whatever their position.
			if (_checkTriggerCard._status == CARD_STATUS.BACK) {
				_checkTriggerCard = null;
				return;
			}
			// Rule for stacking on a bottom line: the target must belong to the other suit group
			// (spade/clover versus diamond/heart) and be exactly one higher. For example, a heart
			// 5 may go on a spade or clover 6 but not on a diamond 6.
			switch (_poolName) {
			case POOL_NAME.SPADE:
			case POOL_NAME.CLOVER:
				switch (_checkTriggerCard._poolName) {
				case POOL_NAME.SPADE:
				case POOL_NAME.CLOVER:
					_checkTriggerCard = null;
					return;
				default:
					if (_checkTriggerCard._cardNum != _cardNum + 1) {
						_checkTriggerCard = null;
						return;
					}
					break;
				}
				break;
			case POOL_NAME.DIAMOND:
			case POOL_NAME.HEART:
				switch (_checkTriggerCard._poolName) {
				case POOL_NAME.DIAMOND:
				case POOL_NAME.HEART:
					_checkTriggerCard = null;
					return;
				default:
					if (_checkTriggerCard._cardNum != _cardNum + 1) {
						_checkTriggerCard = null;
						return;
					}
					break;
				}
				break;
			}
			_currentParentCard = _checkTriggerCard;
			_checkTriggerCard = null;
			break;
		// A result base takes only a card numbered 1.
		case UPBASE:
			if (_cardNum != 1) {
				return;
			}
			_checkResultBasePos = col.GetComponent<CardBasePos>();
			break;
		// An empty bottom base takes only a card numbered 13, and only while the base is active.
		case BOTBASE:
			if (_cardNum != 13) {
				return;
			}
			_checkBasePos = col.GetComponent<CardBasePos>();
			if (_checkBasePos._isActive == false) {
				_checkBasePos = null;
				return;
			}
			break;
		}
	}
	/// <summary>
	/// Deals from the deck. Game kind ONE animates this card to the appear slot, and game kind
	/// THREE hands the deal to the manager's ClickAppearCardThree; other kinds do nothing.
	/// </summary>
	public void AutoAppearCard(bool isComplete = false) {
		switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind) {
		case GAME_KIND.ONE:
			StartCoroutine(CardAppearProc(isComplete));
			break;
		case GAME_KIND.THREE:
			SingletonMonoBehaviour<CardManager>.Instance.ClickAppearCardThree();
			break;
		}
	}
	/// <summary>
	/// Deals this card to appear slot 0. Dealing stays blocked until the card lands, and the
	/// earlier appear positions are pushed first. The move record (APPEARBASE to APPEAR) is stored
	/// before the animation so undo can reverse it. The card is drawn at depth 300 for the first
	/// half of the move, above the other cards, and then drops to the depth the manager supplies.
	/// </summary>
	IEnumerator CardAppearProc(bool isComplete) {
		SingletonMonoBehaviour<CardManager>.Instance.SetCanAppearCard(false);
		SingletonMonoBehaviour<CardManager>.Instance.PushAppearPoses();
		SingletonMonoBehaviour<CardManager>.Instance.AddAppearCard(this, 1);
		SetActiveCard(true);
		MOVE_INFO info = new MOVE_INFO();
		info._myIndex = _index;
		info._preIndex = (int)INDEX_KIND.APPEARBASE;
		info._resultIndex = (int)INDEX_KIND.APPEAR;
		info._parentIsBack = false;
		info._depth = _depth;
		info._position = _position;
		info._status = _status;
		info._lineIndex = _cardLine;
		info._score = SingletonMonoBehaviour<StageManager>.Instance._point;
		SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(info);
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
		_end = SingletonMonoBehaviour<CardManager>.Instance._appearCardPoses[0].position;
		_prePosition = _end;
		_preDepth = SingletonMonoBehaviour<CardManager>.Instance.GetAppearThreeDepth();
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		// Complete mode raises the speed to 10; _speed keeps this value for later moves of this
		// card.
		if (isComplete) {
			_speed = 10f;
		}
		SetDepth(300);
		while (fs < 1f) {
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				SetDepth(_preDepth);
			}
			yield return null;
		}
		_transform.position = _end;
		SingletonMonoBehaviour<CardManager>.Instance.SetCanAppearCard(true);
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	/// <summary>
	/// Deals one card of a three-card draw to appear slot index. speed multiplies the usual rate,
	/// so 0.5 makes the move take twice as long.
	/// </summary>
	public void CardAppearThree(int index, int preIndex, float speed = 1.0f) {
		StartCoroutine(CardAppearThreeProc(index, preIndex, speed));
	}
	IEnumerator CardAppearThreeProc(int index, int preIndex, float speed) {
		SingletonMonoBehaviour<CardManager>.Instance.SetCanAppearCard(false);
		SetActiveCard(true);
		MOVE_INFO info = new MOVE_INFO();
		info._myIndex = _index;
		info._preIndex = (int)INDEX_KIND.APPEARBASE;
		info._resultIndex = (int)INDEX_KIND.APPEAR;
		info._parentIsBack = false;
		info._depth = _depth;
		info._position = _position;
		info._status = _status;
		info._lineIndex = _cardLine;
		info._gameKindThree_PreIndex = preIndex;
		info._score = SingletonMonoBehaviour<StageManager>.Instance._point;
		SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(info);
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
		_end = SingletonMonoBehaviour<CardManager>.Instance._appearCardPoses[index].position;
		_prePosition = _end;
		_preDepth = SingletonMonoBehaviour<CardManager>.Instance.GetAppearThreeDepth();
		// During the first half the card is drawn 200 above its final depth, and at fs ≥ 0.5 it
		// settles to that depth.
		SetDepth(200 + _preDepth);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		while (fs < 1f) {
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed * speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				SetDepth(_preDepth);
			}
			yield return null;
		}
		_transform.position = _end;
		SingletonMonoBehaviour<CardManager>.Instance.SetCanAppearCard(true);
		// Each dealt card decrements the pending count that OnPress checks to block input. Only
		// the card for slot 0 also clears the processing flag.
		SingletonMonoBehaviour<CardManager>.Instance.MinuseAppearThreeCardCount();
		if (index == 0) {
			SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
		}
	}
	/// <summary>
	/// Sends an appear card back to the deck face down. When isLast is set, its finish clears the
	/// processing flag.
	/// </summary>
	public void ResetCardAppear(int depth, bool isComplete = false, bool isLast = false) {
		StartCoroutine(ResetCardAppearProc(depth, isComplete, isLast));
	}
	/// <summary>
	/// Rotation and position run at separate rates: the flip uses _rotSpeed and the move uses
	/// _speed. Quaternion.Lerp clamps its factor at 1, so the card holds its final rotation once
	/// the flip is done. At the halfway point of the move the depth switches to the given value.
	/// </summary>
	IEnumerator ResetCardAppearProc(int depth, bool isComplete, bool isLast) {
		float rotFs = 0f;
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.BACK;
		_transform.rotation = Quaternion.identity;
		_start = _transform.position;
		_end = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
		if (isComplete) {
			_speed = 10f;
		}
		while (fs < 1f) {
			_smoothDeltaTime = Time.smoothDeltaTime;
			rotFs += _smoothDeltaTime * _rotSpeed;
			fs += _smoothDeltaTime * _speed;
			_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				SetDepth(depth);
			}
			yield return null;
		}
		_transform.rotation = _forwardQuaternion;
		_transform.position = _end;
		if (isLast) {
			SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
		}
	}
	/// <summary>
	/// NGUI press handler, called with true on press and false on release. The collider becomes a
	/// trigger only while the card is held, so OnTriggerEnter fires for the dragged card; this
	/// happens on every call, before the guards. Input is then ignored while the manager is
	/// processing, clicks are disabled, another card is held, the game is not in PLAY, or
	/// three-card deals are still pending.
	/// </summary>
	void OnPress(bool value) {
		_collider.isTrigger = value;
		if (SingletonMonoBehaviour<CardManager>.Instance._isCardProcessing) {
			return;
		}
		if (false == SingletonMonoBehaviour<GameManager>.Instance.CAN_CLICK) {
			return;
		}
		if (SingletonMonoBehaviour<CardManager>.Instance._clickCardIndex != -1 && SingletonMonoBehaviour<CardManager>.Instance._clickCardIndex != _index) {
			return;
		}
		switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus) {
		case GAME_STATUS.PLAY:
			break;
		default:
			return;
		}
		if (SingletonMonoBehaviour<CardManager>.Instance._appearThreeCardCount > 0) {
			return;
		}
		// Press: a face-down deck card (TOP, BACK) only records the press, so its release deals. A
		// face-up TOP card must be the manager's _appear1Card, and bottom and result cards must be
		// active. An accepted press saves position and depth for MoveBackProc, raises the depth to
		// 200 and records this card as clicked.
		if (value) {
			if (_isOnPress) {
				return;
			}
			switch (_position) {
			case CARD_POSITION.TOP:
				switch (_status) {
				case CARD_STATUS.BACK:
					_isOnPress = value;
					return;
				case CARD_STATUS.FRONT:
					if (SingletonMonoBehaviour<CardManager>.Instance._appear1Card._index != _index) {
						return;
					}
					break;
				}
				break;
			case CARD_POSITION.BOTTOM:
				if (false == _isActiveCard) {
					return;
				}
				break;
			case CARD_POSITION.RESULT:
			default:
				if (false == _isActiveCard) {
					return;
				}
				break;
			}
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_CONVICECHILD, AUDIOCLIP.CARDOVER);
			_isOnDrag = false;
			// The pointer's screen position is converted through the UI camera, so the offset and
			// the drag share world space.
			_moveDelta = _transform.position - SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.ScreenToWorldPoint(Input.mousePosition);
			_prePosition = _transform.position;
			_preDepth = _depth;
			SetDepth(200);
			SingletonMonoBehaviour<CardManager>.Instance.SetCurrentClickCard(_index);
			SingletonMonoBehaviour<CardManager>.Instance.SetClickCardIndex(_index);
			SingletonMonoBehaviour<CardManager>.Instance.SetHintPlay(false);
			_isOnPress = value;
		} else {
			if (!_isOnPress) {
				return;
			}
			SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(true);
			SingletonMonoBehaviour<CardManager>.Instance.SetClickCardIndex(-1);
			_isOnPress = value;
			bool isPreIndexCheck = false;
			MOVE_INFO moveInfo = new MOVE_INFO();
			moveInfo._myIndex = _index;
			moveInfo._depth = _preDepth;
			moveInfo._status = _status;
			moveInfo._position = _position;
			moveInfo._lineIndex = _cardLine;
			moveInfo._score = SingletonMonoBehaviour<StageManager>.Instance._point;
			if (null != _currentParentCard) {
				if ((_transform.position - _currentParentCard._transform.position).sqrMagnitude <= 0.04f) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
					if (_position == CARD_POSITION.TOP) {
						SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
					}
					// Detach order: the card returns to the card panel first, then unlinks from
					// whichever parent or base held it, and that holder's index is recorded as the
					// undo source. RemoveChild may flip a face-down parent, so _parentIsBack tells
					// undo to turn it back.
					_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
					if (null != _parentCard) {
						moveInfo._preIndex = _parentCard._index;
						if (_parentCard._status == CARD_STATUS.BACK) {
							moveInfo._parentIsBack = true;
						}
						isPreIndexCheck = true;
						_parentCard.RemoveChild();
					}
					if (null != _cardBasePos) {
						moveInfo._preIndex = _cardBasePos._index;
						isPreIndexCheck = true;
						_cardBasePos.RemoveChild();
						_cardBasePos = null;
					}
					if (null != _cardResultPos) {
						moveInfo._preIndex = _cardResultPos._index;
						isPreIndexCheck = true;
						_cardResultPos.RemoveChild();
						_cardResultPos.SetResultCard(false);
						_cardResultPos = null;
					}
					// With no link, the card came from a line or the appear area, and GetPreIndex
					// supplies a fixed index for its source.
					if (false == isPreIndexCheck) {
						moveInfo._preIndex = GetPreIndex();
					}
					SetParent(_currentParentCard);
					moveInfo._resultIndex = _currentParentCard._index;
					// Line counts: while _position still holds the old place, the old line loses
					// the stack's size, and after SetStatus the new line gains it. Moving a 3-card
					// stack subtracts 3 from the old line and adds 3 to the new one.
					if (_position == CARD_POSITION.BOTTOM) {
						SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
					}
					SetStatus(CARD_STATUS.FRONT, _currentParentCard._position, _currentParentCard._cardLine);
					if (_position == CARD_POSITION.BOTTOM) {
						SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
					}
					_currentParentCard = null;
					SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(moveInfo);
					SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
					return;
				}
			}
			if (null != _checkBasePos) {
				if ((_transform.position - _checkBasePos._transform.position).sqrMagnitude <= 0.04f) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
					if (_position == CARD_POSITION.TOP) {
						SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
					}
					_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
					if (null != _parentCard) {
						moveInfo._preIndex = _parentCard._index;
						isPreIndexCheck = true;
						if (_parentCard._status == CARD_STATUS.BACK) {
							moveInfo._parentIsBack = true;
						}
						_parentCard.RemoveChild();
						_parentCard = null;
					}
					if (null != _cardBasePos) {
						moveInfo._preIndex = _cardBasePos._index;
						isPreIndexCheck = true;
						_cardBasePos.RemoveChild();
						_cardBasePos = null;
					}
					if (null != _cardResultPos) {
						moveInfo._preIndex = _cardResultPos._index;
						isPreIndexCheck = true;
						_cardResultPos.RemoveChild();
						_cardResultPos.SetResultCard(false);
						_cardResultPos = null;
					}
					if (false == isPreIndexCheck) {
						moveInfo._preIndex = GetPreIndex();
					}
					// Only a card numbered 13 reaches this branch, since OnTriggerEnter sets
					// _checkBasePos only for 13.
					SetParent(_checkBasePos, CARD_POSITION.BOTTOM);
					moveInfo._resultIndex = _cardBasePos._index;
					if (_position == CARD_POSITION.BOTTOM) {
						SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
					}
					SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, _cardBasePos._cardLine);
					// The gain is applied without a position check because the card has just
					// become a BOTTOM card.
					SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
					_checkBasePos = null;
					SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(moveInfo);
					SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
					return;
				}
			}
			if (null != _checkResultBasePos) {
				if ((_transform.position - _checkResultBasePos._transform.position).sqrMagnitude <= 0.04f) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, SingletonMonoBehaviour<SoundManager>.Instance.GetNoteClip());
					if (_position == CARD_POSITION.TOP) {
						SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
					}
					_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
					if (null != _parentCard) {
						moveInfo._preIndex = _parentCard._index;
						if (_parentCard._status == CARD_STATUS.BACK) {
							moveInfo._parentIsBack = true;
						}
						isPreIndexCheck = true;
						_parentCard.RemoveChild();
						_parentCard = null;
					}
					if (null != _cardBasePos) {
						moveInfo._preIndex = _cardBasePos._index;
						isPreIndexCheck = true;
						_cardBasePos.RemoveChild();
						_cardBasePos = null;
					}
					if (null != _cardResultPos) {
						moveInfo._preIndex = _cardResultPos._index;
						isPreIndexCheck = true;
						_cardResultPos.RemoveChild();
						_cardResultPos.SetResultCard(false);
						_cardResultPos = null;
					}
					if (false == isPreIndexCheck) {
						moveInfo._preIndex = GetPreIndex();
					}
					SetParent(_checkResultBasePos, CARD_POSITION.RESULT);
					moveInfo._resultIndex = _cardResultPos._index;
					if (_position == CARD_POSITION.BOTTOM) {
						SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
					}
					// This overload with checkCard moves the check-list entries from the old line
					// to the result base's line.
					SetStatus(CARD_STATUS.FRONT, CARD_POSITION.RESULT, true, true, _checkResultBasePos._cardLine);
					_checkResultBasePos = null;
					SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(moveInfo);
					SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
					return;
				}
			}
			// No target in range. A face-down deck card deals: kind ONE only when dealing is
			// allowed, kind THREE only when no three-card deal is pending. A face-up card released
			// without a drag is offered to CheckAutoMove, and if that accepts it nothing more
			// happens here. Otherwise AutoCheckComplte runs and the card animates back to where it
			// was lifted.
			switch (_status) {
			case CARD_STATUS.BACK:
				switch (_position) {
				case CARD_POSITION.TOP:
					switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind) {
					case GAME_KIND.ONE:
						if (SingletonMonoBehaviour<CardManager>.Instance._canAppearCard) {
							SingletonMonoBehaviour<CardManager>.Instance.AppearCardOne();
							StartCoroutine(CardAppearProc(false));
						}
						break;
					case GAME_KIND.THREE:
						if (SingletonMonoBehaviour<CardManager>.Instance._appearThreeCardCount == 0) {
							SingletonMonoBehaviour<CardManager>.Instance.ClickAppearCardThree();
						}
						break;
					}
					break;
				}
				break;
			case CARD_STATUS.FRONT:
				switch (_position) {
				case CARD_POSITION.TOP:
				case CARD_POSITION.BOTTOM:
				case CARD_POSITION.RESULT:
					if (_isOnDrag == false && SingletonMonoBehaviour<CardManager>.Instance.CheckAutoMove(this)) {
						return;
					}
					SingletonMonoBehaviour<CardManager>.Instance.AutoCheckComplte();
					break;
				}
				if (null == _movdBackProc) {
					_movdBackProc = MoveBackProc();
					StartCoroutine(_movdBackProc);
				}
				break;
			}
		}
	}
	//push Card event
	public void MoveToResult(CardBasePos basePos, bool isComplete = false) {
		// Starts the automatic move of this card onto a result base; isComplete raises the speed
		// to 10.
		StartCoroutine(AutoMoveToResult(basePos, isComplete));
	}
	/// <summary>
	/// Follows the same bookkeeping as a release onto a result base, but the links change before
	/// the animation. The card is linked with setPos false, slides in world space, then takes depth
	/// 0 and its new status. AutoCheckComplte runs afterwards and the processing flag is cleared
	/// last.
	/// </summary>
	IEnumerator AutoMoveToResult(CardBasePos basePos, bool isComplete) {
		bool isPreIndexCheck = false;
		MOVE_INFO moveInfo = new MOVE_INFO();
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._score = SingletonMonoBehaviour<StageManager>.Instance._point;
		_checkResultBasePos = basePos;
		if (_position == CARD_POSITION.TOP) {
			SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
		}
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		if (null != _parentCard) {
			moveInfo._preIndex = _parentCard._index;
			if (_parentCard._status == CARD_STATUS.BACK) {
				moveInfo._parentIsBack = true;
			}
			isPreIndexCheck = true;
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos) {
			moveInfo._preIndex = _cardBasePos._index;
			isPreIndexCheck = true;
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			moveInfo._preIndex = _cardResultPos._index;
			isPreIndexCheck = true;
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		if (false == isPreIndexCheck) {
			moveInfo._preIndex = GetPreIndex();
		}
		SetParent(_checkResultBasePos, CARD_POSITION.RESULT, false);
		moveInfo._resultIndex = _cardResultPos._index;
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		_start = _transform.position;
		_end = basePos._transform.position;
		float fs = 0f;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, SingletonMonoBehaviour<SoundManager>.Instance.GetNoteClip());
		if (isComplete) {
			_speed = 10f;
		}
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.position = _end;
		SetDepth(0);
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.RESULT, true, true, _checkResultBasePos._cardLine);
		_checkResultBasePos = null;
		SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(moveInfo);
		SingletonMonoBehaviour<CardManager>.Instance.AutoCheckComplte();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	//push Card event
	public void MoveToCard(CCard card, bool isComplete = false) {
		// Starts the automatic move of this card onto another card; isComplete makes it land flush
		// and faster.
		StartCoroutine(AutoMoveToCard(card, isComplete));
	}
	/// <summary>
	/// Automatic move onto a card. The card is linked first with setPos false; setting
	/// transform.parent keeps the world position, so _start is the current place in the new
	/// parent's space. The card then slides to the offset the parent's place implies: 15 or 35
	/// units below on a bottom line, or zero on a result pile. Status and depth (parent + 4) are
	/// applied after landing.
	/// </summary>
	IEnumerator AutoMoveToCard(CCard card, bool isComplete = false) {
		bool isPreIndexCheck = false;
		MOVE_INFO moveInfo = new MOVE_INFO();
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._score = SingletonMonoBehaviour<StageManager>.Instance._point;
		_currentParentCard = card;
		if (_position == CARD_POSITION.TOP) {
			SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
		}
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		if (null != _parentCard) {
			moveInfo._preIndex = _parentCard._index;
			if (_parentCard._status == CARD_STATUS.BACK) {
				moveInfo._parentIsBack = true;
			}
			isPreIndexCheck = true;
			_parentCard.RemoveChild();
		}
		if (null != _cardBasePos) {
			moveInfo._preIndex = _cardBasePos._index;
			isPreIndexCheck = true;
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			moveInfo._preIndex = _cardResultPos._index;
			isPreIndexCheck = true;
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		if (false == isPreIndexCheck) {
			moveInfo._preIndex = GetPreIndex();
		}
		SetParent(_currentParentCard, false);
		moveInfo._resultIndex = _currentParentCard._index;
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		_start = _transform.localPosition;
		_end = _childBackPosition;
		switch (_parentCard._position) {
		case CARD_POSITION.BOTTOM:
			switch (_parentCard._status) {
			case CARD_STATUS.BACK:
				_end = _childBackPosition;
				break;
			case CARD_STATUS.FRONT:
				_end = _childPosition;
				break;
			}
			break;
		case CARD_POSITION.RESULT:
			_end = _forwardRot;
			_parentCard.SetActiveCard(false);
			break;
		}
		// In complete mode the offset is zero, so the card lands exactly on its parent whatever
		// the parent's place.
		if (isComplete) {
			_end = _forwardRot;
		}
		float fs = 0f;
		if (isComplete) {
			_speed = 10f;
		}
		// A note sound plays for moves onto a result pile, and a move sound otherwise.
		if (_currentParentCard._position == CARD_POSITION.RESULT) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, SingletonMonoBehaviour<SoundManager>.Instance.GetNoteClip());
		} else {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		}
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.localPosition = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.localPosition = _end;
		SetStatus(CARD_STATUS.FRONT, _currentParentCard._position, _currentParentCard._cardLine);
		SetDepth(_parentCard._depth + 4);
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
		}
		_currentParentCard = null;
		SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(moveInfo);
		SingletonMonoBehaviour<CardManager>.Instance.AutoCheckComplte();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	public void MoveToBottom(CardBasePos basePos, bool isComplete = false) {
		// Starts the automatic move of this card onto an empty bottom base.
		StartCoroutine(AutoMoveToBottom(basePos, isComplete));
	}
	/// <summary>
	/// Automatic move onto an empty bottom base. It works like a release onto a base, but the slide
	/// happens after linking, and no sound plays in complete mode.
	/// </summary>
	IEnumerator AutoMoveToBottom(CardBasePos basePos, bool isComplete) {
		bool isPreIndexCheck = false;
		MOVE_INFO moveInfo = new MOVE_INFO();
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._score = SingletonMonoBehaviour<StageManager>.Instance._point;
		_checkBasePos = basePos;
		if (_position == CARD_POSITION.TOP) {
			SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
		}
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		if (null != _parentCard) {
			moveInfo._preIndex = _parentCard._index;
			isPreIndexCheck = true;
			if (_parentCard._status == CARD_STATUS.BACK) {
				moveInfo._parentIsBack = true;
			}
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos) {
			moveInfo._preIndex = _cardBasePos._index;
			isPreIndexCheck = true;
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			moveInfo._preIndex = _cardResultPos._index;
			isPreIndexCheck = true;
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		if (false == isPreIndexCheck) {
			moveInfo._preIndex = GetPreIndex();
		}
		SetParent(_checkBasePos, CARD_POSITION.BOTTOM, false);
		moveInfo._resultIndex = _cardBasePos._index;
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		_start = _transform.position;
		_end = basePos._transform.position;
		float fs = 0f;
		if (isComplete) {
			_speed = 10f;
		}
		if (isComplete == false) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		}
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.position = _end;
		// SetStatus runs before the line gain, so the gain is booked to the base's line.
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, _cardBasePos._cardLine);
		SetDepth(0);
		SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
		_checkBasePos = null;
		SingletonMonoBehaviour<CardManager>.Instance.SetMoveInfo(moveInfo);
		SingletonMonoBehaviour<CardManager>.Instance.AutoCheckComplte();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	/// <summary>
	/// Source index for undo when the card had no parent or base link: a bottom card maps its line
	/// to BOT_1 to BOT_7, an appear card maps to APPEAR, and anything else gives 0.
	/// </summary>
	private int GetPreIndex() {
		switch (_position) {
		case CARD_POSITION.BOTTOM:
			switch (_cardLine) {
			case CARD_LINE.ONE:
				return (int)INDEX_KIND.BOT_1;
			case CARD_LINE.TWO:
				return (int)INDEX_KIND.BOT_2;
			case CARD_LINE.THREE:
				return (int)INDEX_KIND.BOT_3;
			case CARD_LINE.FOUR:
				return (int)INDEX_KIND.BOT_4;
			case CARD_LINE.FIVE:
				return (int)INDEX_KIND.BOT_5;
			case CARD_LINE.SIX:
				return (int)INDEX_KIND.BOT_6;
			case CARD_LINE.SEVEN:
				return (int)INDEX_KIND.BOT_7;
			}
			break;
		case CARD_POSITION.TOP:
			return (int)INDEX_KIND.APPEAR;
		}
		return 0;
	}
	/// <summary>
	/// Counts this card plus every card stacked on it, with count carrying the total so far. A card
	/// with two cards above it returns 3.
	/// </summary>
	public int GetCardCountInChildren(int count = 0) {
		if (null == _childCard) {
			return count + 1;
		} else {
			return _childCard.GetCardCountInChildren(count + 1);
		}
	}
	/// <summary>
	/// Brings the card back from the drop point to _prePosition, restores the depth it had when
	/// lifted, and clears the processing flag that the release set. Clearing _movdBackProc lets the
	/// next release start a new return.
	/// </summary>
	IEnumerator MoveBackProc() {
		Vector3 currentPos = _transform.position;
		float fs = 0f;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(currentPos, _prePosition, _spring, fs);
			yield return null;
		}
		_transform.position = _prePosition;
		SetDepth(_preDepth);
		_movdBackProc = null;
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	/// <summary>
	/// Moves the held card with the pointer, keeping the grab offset; it reads the pointer position
	/// rather than delta. It uses the same guards as press, and the card must also be active.
	/// </summary>
	void OnDrag(Vector2 delta) {
		if (!_isOnPress) {
			return;
		}
		if (SingletonMonoBehaviour<CardManager>.Instance._clickCardIndex != -1 && SingletonMonoBehaviour<CardManager>.Instance._clickCardIndex != _index) {
			return;
		}
		if (SingletonMonoBehaviour<CardManager>.Instance._isCardProcessing) {
			return;
		}
		if (false == SingletonMonoBehaviour<GameManager>.Instance.CAN_CLICK) {
			return;
		}
		if (false == _isActiveCard) {
			return;
		}
		_transform.position = _moveDelta + SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.ScreenToWorldPoint(Input.mousePosition);
		_isOnDrag = true;
	}
	/// <summary>
	/// Starts the undo coroutine for the given kind. parent is used only by CARD, basePos only by
	/// RESULT and BOTTOM, and index and isBaseAppearLastCard only by BASETOAPPEAR.
	/// </summary>
	public void UndoCard(UNDO_KIND kind, MOVE_INFO info, CCard parent = null, CardBasePos basePos = null, int index = 0, bool isBaseAppearLastCard = false) {
		switch (kind) {
		case UNDO_KIND.APPEARTOBASE:
			StartCoroutine(UndoAppearBaseProc(info));
			break;
		case UNDO_KIND.BASETOAPPEAR:
			StartCoroutine(UndoBaseAppearProc(info, index, isBaseAppearLastCard));
			break;
		case UNDO_KIND.TOP:
			StartCoroutine(ToAppearProc(info));
			break;
		case UNDO_KIND.RESULT:
			StartCoroutine(ResultProc(info, basePos));
			break;
		case UNDO_KIND.BOTTOM:
			StartCoroutine(BotProc(info, basePos));
			break;
		case UNDO_KIND.CARD:
			StartCoroutine(UndoProc(info, parent));
			break;
		}
	}
	/// <summary>
	/// Undo of a move onto a result pile, putting the card back on result base basePos. It unlinks
	/// the card from where it sits now, relinks it to the base without moving it, and slides it
	/// there at depth 200 before restoring the recorded depth and status. UndoCompleteThree and
	/// clearing the processing flag finish it.
	/// </summary>
	IEnumerator ResultProc(MOVE_INFO info, CardBasePos basePos) {
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, SingletonMonoBehaviour<SoundManager>.Instance.GetNoteClip());
		if (null != _parentCard) {
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos) {
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		float fs = 0f;
		float rotFs = 0f;
		bool isHalf = false;
		if (info._parentIsBack) {
			fs = 0f;
			while (fs < 1f) {
				_smoothDeltaTime = Time.smoothDeltaTime;
				rotFs += _smoothDeltaTime * _rotSpeed;
				fs += _smoothDeltaTime * 15f;
				_parentCard._transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
				if (fs >= 0.5f && !isHalf) {
					isHalf = true;
					_parentCard.SetStatus(CARD_STATUS.BACK, _parentCard._position, true, false, CARD_LINE.ONE);
					_parentCard.SetDepth(_parentCard._depth);
				}
				yield return null;
			}
			_parentCard._transform.rotation = _forwardQuaternion;
		}
		UndoSetParent(basePos, CARD_POSITION.RESULT);
		_start = _transform.position;
		_end = basePos._transform.position;
		if (info._parentIsBack) {
			_end = _childBackPosition;
		}
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		isHalf = false;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				if (info._parentIsBack) {
					_parentCard.SetStatus(CARD_STATUS.BACK, _parentCard._position, true, false, CARD_LINE.ONE);
					_parentCard.SetDepth(_parentCard._depth);
				}
			}
			yield return null;
		}
		_transform.position = _end;
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		// Passing a CARD_LINE binds to the overload that moves the list entries of the whole stack
		// and updates its children.
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.RESULT, basePos._cardLine);
		SetDepth(info._depth);
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
		}
		SingletonMonoBehaviour<CardManager>.Instance.UndoCompleteThree();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	/// <summary>
	/// Undo back onto bottom base basePos. It follows ResultProc's pattern, and the stack's size is
	/// re-added to the bottom line after the status change.
	/// </summary>
	IEnumerator BotProc(MOVE_INFO info, CardBasePos basePos) {
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		if (null != _parentCard) {
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos) {
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		float fs = 0f;
		float rotFs = 0f;
		bool isHalf = false;
		if (info._parentIsBack) {
			fs = 0f;
			while (fs < 1f) {
				_smoothDeltaTime = Time.smoothDeltaTime;
				rotFs += _smoothDeltaTime * _rotSpeed;
				fs += _smoothDeltaTime * 15f;
				_parentCard._transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
				if (fs >= 0.5f && !isHalf) {
					isHalf = true;
					_parentCard.SetStatus(CARD_STATUS.BACK, _parentCard._position, true, false, CARD_LINE.ONE);
					_parentCard.SetDepth(_parentCard._depth);
				}
				yield return null;
			}
			_parentCard._transform.rotation = _forwardQuaternion;
		}
		UndoSetParent(basePos, CARD_POSITION.BOTTOM);
		_start = _transform.position;
		_end = basePos._transform.position;
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		isHalf = false;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.position = _end;
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, basePos._cardLine);
		SetDepth(info._depth);
		SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
		SingletonMonoBehaviour<CardManager>.Instance.UndoCompleteThree();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	/// <summary>
	/// Undo back to appear slot 0. The card is unlinked, slides over at depth 200, has its recorded
	/// status and position restored with the check lists updated, and then takes the manager's
	/// appear depth.
	/// </summary>
	IEnumerator ToAppearProc(MOVE_INFO info) {
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		if (null != _parentCard) {
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos) {
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		float fs = 0f;
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		_start = _transform.position;
		_end = SingletonMonoBehaviour<CardManager>.Instance._appearCardPoses[0].position;
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.position = _end;
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		SetStatus(info._status, info._position, true, true, _cardLine);
		SetDepth(SingletonMonoBehaviour<CardManager>.Instance.GetAppearDepth());
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
		}
		SingletonMonoBehaviour<CardManager>.Instance.UndoCompleteThree();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	/// <summary>
	/// Undo of a three-card deal back toward the appear area: the card reappears face up, moving
	/// from the deck position to appear slot index. It is drawn at 200 plus the recorded depth for
	/// the first half of the move and at the recorded depth after. Only the call flagged isLast
	/// clears the processing flag.
	/// </summary>
	IEnumerator UndoBaseAppearProc(MOVE_INFO info, int index, bool isLast) {
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
		_end = SingletonMonoBehaviour<CardManager>.Instance._appearCardPoses[index].position;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200 + _preDepth);
		while (fs < 1f) {
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				SetDepth(_preDepth);
			}
			yield return null;
		}
		_transform.position = _end;
		SingletonMonoBehaviour<CardManager>.Instance.UndoCompleteThree();
		if (isLast) {
			SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
		}
	}
	/// <summary>
	/// Undo of a deal: the card goes back to the deck face down and inactive. Game kind ONE also
	/// pulls the appear list. The card is drawn at depth 300 for the first half of the move and at
	/// the recorded depth after.
	/// </summary>
	IEnumerator UndoAppearBaseProc(MOVE_INFO info) {
		switch (SingletonMonoBehaviour<StageManager>.Instance._gameKind) {
		case GAME_KIND.ONE:
			SingletonMonoBehaviour<CardManager>.Instance.PullAppearCard();
			break;
		}
		SetActiveCard(false);
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.BACK;
		_transform.rotation = Quaternion.identity;
		_start = _transform.position;
		_end = SingletonMonoBehaviour<CardManager>.Instance._backCardPos.position;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		SetDepth(300);
		while (fs < 1f) {
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf) {
				isHalf = true;
				SetDepth(info._depth);
			}
			yield return null;
		}
		_transform.position = _end;
		SingletonMonoBehaviour<CardManager>.Instance.UndoCompleteThree();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);

	}
	/// <summary>
	/// Undo of a move onto another card, returning this card under parent. If the parent was face
	/// down before the move and RemoveChild flipped it, the parent is made inactive and turned back
	/// first. At the flip's halfway point its status returns to BACK, and SetDepth lifts its back
	/// sprite over its face. The card is then linked and slides in local space to the offset for
	/// its recorded place.
	/// </summary>
	IEnumerator UndoProc(MOVE_INFO info, CCard parent) {
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.CARDMOVE);
		if (null != _parentCard) {
			_parentCard.RemoveChild();
		}
		if (null != _cardBasePos) {
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos) {
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		float fs = 0f;
		float rotFs = 0f;
		bool isHalf = false;
		if (info._parentIsBack) {
			parent.SetActiveCard(false);
			fs = 0f;
			while (fs < 1f) {
				_smoothDeltaTime = Time.smoothDeltaTime;
				rotFs += _smoothDeltaTime * _rotSpeed;
				fs += _smoothDeltaTime * 15f;
				parent._transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
				if (fs >= 0.5f && !isHalf) {
					isHalf = true;
					parent.SetStatus(CARD_STATUS.BACK, parent._position, true, false, CARD_LINE.ONE);
					parent.SetDepth(parent._depth);
				}
				yield return null;
			}
			parent._transform.rotation = _forwardQuaternion;
		}
		UndoSetParent(parent);
		_start = _transform.localPosition;
		_end = _childPosition;
		// Target offset: 15 units below a parent that was face down on a bottom line, zero on a
		// result pile, and the face-up offset of 35 in every other case.
		switch (info._position) {
		case CARD_POSITION.BOTTOM:
			if (info._parentIsBack) {
				_end = _childBackPosition;
			}
			break;
		case CARD_POSITION.RESULT:
			_end = _forwardRot;
			break;
		}
		bool isRot = false;
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		rotFs = 0f;
		isHalf = false;
		while (fs < 1f) {
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			if (isRot) {
				rotFs += _smoothDeltaTime * _rotSpeed;
				_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
			}
			_transform.localPosition = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.localPosition = _end;
		if (isRot) {
			_transform.rotation = _forwardQuaternion;
		}
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, -GetCardCountInChildren());
		}
		// The line is taken from the restored parent, so the card rejoins its parent's line.
		SetStatus(info._status, info._position, _parentCard._cardLine);
		SetDepth(info._depth);
		if (_position == CARD_POSITION.BOTTOM) {
			SingletonMonoBehaviour<CardManager>.Instance.CardLineCalc((int)_cardLine, GetCardCountInChildren());
		}
		SingletonMonoBehaviour<CardManager>.Instance.UndoCompleteThree();
		SingletonMonoBehaviour<CardManager>.Instance.SetCardProcessing(false);
	}
	#region CardPushPullEvent
	/// <summary>
	/// Slides a face-up card to the appear position pos. The push/pull flag stays set while the
	/// card moves.
	/// </summary>
	public void MoveToAppearPoses(Vector3 pos, int index) {
		StartCoroutine(MoveToAppearPosesProc(pos, index));
	}
	/// <summary>
	/// The flag is cleared one frame after the card lands, because of the extra yield.
	/// </summary>
	IEnumerator MoveToAppearPosesProc(Vector3 pos, int index) {
		SingletonMonoBehaviour<CardManager>.Instance.SetCardPushPull(true);
		float fs = 0f;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = _transform.position;
		_end = pos;
		_prePosition = _end;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return null;
		}
		_transform.position = _end;
		yield return null;
		SingletonMonoBehaviour<CardManager>.Instance.SetCardPushPull(false);
	}
	#endregion
	#region AutoCompleteEvent
	/// <summary>
	/// Slides the card to end as part of auto-complete, using the given depth.
	/// </summary>
	public void AutoComplete(Vector3 end, int depth) {
		StartCoroutine(AutoCompleteProc(end, depth));
	}
	/// <summary>
	/// Sets only the face and number sprite depths directly; the back sprite and any child keep
	/// their depths. The card is moved under the card panel, so its world position tweens apart
	/// from any former parent.
	/// </summary>
	IEnumerator AutoCompleteProc(Vector3 end, int depth) {
		float fs = 0f;
		_transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._cardPanel;
		_depth = depth;
		_cardSpr.depth = _depth + 1;
		_numberSpr.depth = _depth + 2;
		_start = _transform.position;
		while (fs < 1f) {
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, end, _spring, fs);
			yield return null;
		}
		_transform.position = end;
	}
	#endregion
	private SHUFFLE_BOTTOM_CARD_INDEX _shuffleInfo;
	/// <summary>
	/// Copies pool, number, number colour and object name from a shuffle entry, then rebuilds the
	/// face and number sprite names. Above 10, the face sprite is the suit letter plus the number,
	/// so spade 12 gives "S12". From 1 to 10 it is the letter alone, such as "H". The number sprite
	/// is the plain number.
	/// </summary>
	public void SetShuffleInfo(SHUFFLE_BOTTOM_CARD_INDEX info) {
		_shuffleInfo = info;
		_poolName = _shuffleInfo._poolName;
		_cardNum = _shuffleInfo._cardNum;
		_sb.Length = 0;
		if (_cardNum > 10) {
			switch (_poolName) {
			case POOL_NAME.SPADE:
				_sb.AppendFormat("S{0}", _cardNum);
				break;
			case POOL_NAME.DIAMOND:
				_sb.AppendFormat("D{0}", _cardNum);
				break;
			case POOL_NAME.CLOVER:
				_sb.AppendFormat("C{0}", _cardNum);
				break;
			case POOL_NAME.HEART:
				_sb.AppendFormat("H{0}", _cardNum);
				break;
			}
		} else {
			switch (_poolName) {
			case POOL_NAME.SPADE:
				_sb.Append("S");
				break;
			case POOL_NAME.DIAMOND:
				_sb.Append("D");
				break;
			case POOL_NAME.CLOVER:
				_sb.Append("C");
				break;
			case POOL_NAME.HEART:
				_sb.Append("H");
				break;
			}
		}
		_cardSpr.spriteName = _sb.ToString();
		_sb.Length = 0;
		_sb.AppendFormat("{0}", _cardNum);
		_numberSpr.spriteName = _sb.ToString();
		_numberSpr.MakePixelPerfect();
		_numberSpr.color = _shuffleInfo._color;
		_gameobject.name = _shuffleInfo._name;
	}
	private Vector3 _shuffleStart;
	private bool _isShuffleMoveComplete;
	/// <summary>
	/// Starts the shuffle animation by coroutine name.
	/// </summary>
	public void ShuffleMove() {
		StartCoroutine("ShuffleMoveProc");
	}
	/// <summary>
	/// Hides this card's sprites and asks the pool for a shuffle card that travels from the entry's
	/// (x, y) to this card's position with the same back sprite and depth. It waits frame by frame
	/// until that card's callback fires, then shows the sprites again.
	/// </summary>
	IEnumerator ShuffleMoveProc() {
		_cardSpr.enabled = false;
		_backSpr.enabled = false;
		_numberSpr.enabled = false;
		_isShuffleMoveComplete = false;
		_shuffleStart.x = _shuffleInfo._x;
		_shuffleStart.y = _shuffleInfo._y;
		_shuffleStart.z = 0f;
		SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.SHUFFLECARD).SetShuffleCard(_shuffleStart, _transform.position, _backSpr.spriteName, CompleteShuffleMove, _backSpr.depth);
		while (!_isShuffleMoveComplete) {
			yield return null;
		}
		_cardSpr.enabled = true;
		_backSpr.enabled = true;
		_numberSpr.enabled = true;
	}
	/// <summary>
	/// Callback for the shuffle card; its argument is not read.
	/// </summary>
	private void CompleteShuffleMove(bool value) {
		_isShuffleMoveComplete = true;
	}
	/// <summary>
	/// Sets the visible art for the current pool and number and activates the object. The back
	/// sprite name comes from the play data's selected kind, so value 2 gives "2_Back". The number
	/// colour follows the suit group, and the face sprite follows the naming described for
	/// SetShuffleInfo.
	/// </summary>
	public override void ObjectOn() {
		int age = (int)SingletonMonoBehaviour<GameManager>.Instance._playData._selectedAgeKind;
		_sb.Length = 0;
		_sb.AppendFormat("{0}_Back", age);
		_backSpr.spriteName = _sb.ToString();
		switch (_poolName) {
		case POOL_NAME.SPADE:
		case POOL_NAME.CLOVER:
			_numberSpr.color = _labelColor[1];
			break;
		case POOL_NAME.DIAMOND:
		case POOL_NAME.HEART:
			_numberSpr.color = _labelColor[0];
			break;
		}
		_sb.Length = 0;
		if (_cardNum > 10) {
			switch (_poolName) {
			case POOL_NAME.SPADE:
				_sb.AppendFormat("S{0}", _cardNum);
				break;
			case POOL_NAME.DIAMOND:
				_sb.AppendFormat("D{0}", _cardNum);
				break;
			case POOL_NAME.CLOVER:
				_sb.AppendFormat("C{0}", _cardNum);
				break;
			case POOL_NAME.HEART:
				_sb.AppendFormat("H{0}", _cardNum);
				break;
			}
		} else {
			switch (_poolName) {
			case POOL_NAME.SPADE:
				_sb.Append("S");
				break;
			case POOL_NAME.DIAMOND:
				_sb.Append("D");
				break;
			case POOL_NAME.CLOVER:
				_sb.Append("C");
				break;
			case POOL_NAME.HEART:
				_sb.Append("H");
				break;
			}
		}
		_cardSpr.spriteName = _sb.ToString();
		_gameobject.SetActive(true);
	}
	/// <summary>
	/// Clears every link and scratch target, resets activity, depth and the trigger flag, detaches
	/// the transform, and returns the card to the pool under POOL_NAME.CARD, whatever _poolName
	/// holds. Links that other cards hold to this one are not touched here.
	/// </summary>
	public override void ObjectOff() {
		if (null != _parentCard) {
			_parentCard = null;
		}
		if (null != _childCard) {
			_childCard = null;
		}
		if (null != _cardBasePos)
		{
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			_cardResultPos = null;
		}
		if (null != _checkTriggerCard)
		{
			_checkTriggerCard = null;
		}
		if (null != _checkBasePos)
		{
			_checkBasePos = null;
		}
		if (null != _checkResultBasePos)
		{
			_checkResultBasePos = null;
		}
		_isActive = false;
		_isActiveCard = false;
		_depth = 0;
		_preDepth = 0;
		_collider.isTrigger = false;
		_transform.parent = null;
		_parentCard = null;
		_childCard = null;
		SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.CARD, this);
	}
}
