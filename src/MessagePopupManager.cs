/*
 * Shows queued message popups one at a time on a single panel, and routes the Escape key through a
 * stack of close callbacks. PopupMessage enqueues a request and starts MessagePopupProc only when
 * nothing is pending. The coroutine fills the labels, shows the panel, pushes its own close
 * callback and waits until a button handler or the Escape handler hides the panel, then restarts
 * itself if more requests wait. _isMessagePopup stays true between chained popups and clears at
 * the end of the frame in which the last one closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MessagePopupManager : SingletonMonoBehaviour<MessagePopupManager>
{
	// Fields
	private GameObject _gameObject;

	private UILabel _titleLabel;

	private UILabel _messageLabel;

	private GameObject _yes;

	private GameObject _no;

	private GameObject _ok;

	private Action<bool> _yesAction;

	private Action<bool> _noAction;

	private Action<bool> _okAction;

	private FONT_KIND _defaultFontKind;

	private FONT_KIND _currentFontKind;

	private StringBuilder _sb = new StringBuilder();

	/// <summary>
	/// Close callbacks, newest on top; LateUpdate pops the top one and runs it with true when
	/// Escape is pressed.
	/// </summary>
	private Stack<Action<bool>> _popupOnStack = new Stack<Action<bool>>();

	private Queue<MESSAGE_POPUP_INFO> _messageQueue = new Queue<MESSAGE_POPUP_INFO>();

	// Properties
	public bool _isMessagePopup
	{
		get;
		private set;
	}

	// Methods
	protected override void Awake()
	{
		base.Awake();
		// The shared StringBuilder must have Length reset to 0 before each use, or child names
		// would run together, such as "TitleMessage".
		Transform transform = GameObject.Find(this._sb.Append("SystemUIRoot/MessagePanel").ToString()).transform;
		this._gameObject = transform.gameObject;
		this._sb.Length = 0;
		this._sb.Append("Title");
		this._titleLabel = transform.Find(this._sb.ToString()).GetComponent<UILabel>();
		this._sb.Length = 0;
		this._messageLabel = transform.Find(this._sb.Append("Message").ToString()).GetComponent<UILabel>();
		// The message label's starting font, matched by name against MessageManager's font table,
		// becomes the default that Refresh restores for non-Japanese languages. Any font other
		// than the two matched ones is taken as MEIRYO.
		if (this._messageLabel.bitmapFont.name.Equals(SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUN].name))
		{
			this._defaultFontKind = FONT_KIND.MALGUN;
		}
		else if (this._messageLabel.bitmapFont.name.Equals(SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUNBD].name))
		{
			this._defaultFontKind = FONT_KIND.MALGUNBD;
		}
		else
		{
			this._defaultFontKind = FONT_KIND.MEIRYO;
		}
		this._sb.Length = 0;
		this._yes = transform.Find(this._sb.Append("Yes").ToString()).gameObject;
		this._sb.Length = 0;
		this._no = transform.Find(this._sb.Append("No").ToString()).gameObject;
		this._sb.Length = 0;
		this._ok = transform.Find(this._sb.Append("Ok").ToString()).gameObject;
		this._gameObject.SetActive(false);
	}

	private void Start()
	{
		this.Refresh();
	}

	public bool IsPop()
	{
		return this._gameObject.activeSelf;
	}

	public void PopupMessage(string title, string msg, BUTTON_KIND kind, Action<bool> yesAction = null, Action<bool> noAction = null, Action<bool> okAction = null)
	{
		this._messageQueue.Enqueue(new MESSAGE_POPUP_INFO(title, msg, kind, yesAction, noAction, okAction));
		// Starts a display coroutine only when this message is the only one waiting and none is
		// shown. After a close, MessagePopupProc starts the next one if more are queued.
		if (this._messageQueue.Count == 1 && !this._isMessagePopup)
		{
			this.StartCoroutine("MessagePopupProc");
		}
	}

	private IEnumerator MessagePopupProc()
	{
		MESSAGE_POPUP_INFO info = this._messageQueue.Dequeue();
		// BUTTON_KIND is a bit mask, so YES | NO shows both Yes and No and hides Ok.
		this._yes.SetActive((info._kind & BUTTON_KIND.YES) != 0);
		this._no.SetActive((info._kind & BUTTON_KIND.NO) != 0);
		this._ok.SetActive((info._kind & BUTTON_KIND.OK) != 0);
		switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
		{
		case LANGUAGE.JPN:
			this._titleLabel.text = string.Empty;
			break;
		default:
			this._titleLabel.text = info._title;
			break;
		}
		this._messageLabel.text = info._msg;
		this._yesAction = info._yesAction;
		this._noAction = info._noAction;
		this._okAction = info._okAction;
		this._gameObject.SetActive(true);
		// Pushed so that Escape can close this popup; the button handlers pop it again.
		this.AddCloseFunc(new Action<bool>(this.CloseMessagePopup));
		this._isMessagePopup = true;
		// Waits until a button or the back key hides the panel.
		while (this.IsPop())
		{
			yield return null;
		}
		// The next request is shown by a new coroutine while _isMessagePopup is still true,
		// because the handlers skip CloseProc when requests remain.
		if (this._messageQueue.Count > 0)
		{
			this.StartCoroutine("MessagePopupProc");
		}
		yield break;
	}

	public void Refresh()
	{
		// Japanese uses MEIRYO, and other languages restore the default font. If the default is
		// MEIRYO, the inner switch has no case for it and the font is left as it is.
		switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
		{
		case LANGUAGE.JPN:
			if (this._currentFontKind != FONT_KIND.MEIRYO)
			{
				this._messageLabel.bitmapFont = SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MEIRYO];
				this._currentFontKind = FONT_KIND.MEIRYO;
			}
			break;
		default:
			if (this._currentFontKind != this._defaultFontKind)
			{
				switch (this._defaultFontKind)
				{
				case FONT_KIND.MALGUN:
					this._messageLabel.bitmapFont = SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUN];
					this._currentFontKind = FONT_KIND.MALGUN;
					break;
				case FONT_KIND.MALGUNBD:
					this._messageLabel.bitmapFont = SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUNBD];
					this._currentFontKind = FONT_KIND.MALGUNBD;
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Clears _isMessagePopup only after the current frame ends, so code running later in the frame
	/// of the click still sees a popup as open.
	/// </summary>
	private IEnumerator CloseProc()
	{
		yield return new WaitForEndOfFrame();
		this._isMessagePopup = false;
		yield break;
	}

	/// <summary>
	/// Pops the top close callback, which is the one MessagePopupProc pushed as long as no other
	/// popup was added above it. It then hides the panel and runs the Yes callback with true.
	/// ClickNo and ClickOk follow the same steps.
	/// </summary>
	private void ClickYes(string param)
	{
		this.DeleteCloseFunc();
		this._gameObject.SetActive(false);
		if (this._yesAction != null)
		{
			this._yesAction(true);
		}
		if (this._messageQueue.Count <= 0)
		{
			this.StartCoroutine("CloseProc");
		}
	}

	private void ClickNo(string param)
	{
		this.DeleteCloseFunc();
		this._gameObject.SetActive(false);
		if (this._noAction != null)
		{
			this._noAction(true);
		}
		if (this._messageQueue.Count <= 0)
		{
			this.StartCoroutine("CloseProc");
		}
	}

	private void ClickOk(string param)
	{
		this.DeleteCloseFunc();
		this._gameObject.SetActive(false);
		if (this._okAction != null)
		{
			this._okAction(true);
		}
		if (this._messageQueue.Count <= 0)
		{
			this.StartCoroutine("CloseProc");
		}
	}

	/// <summary>
	/// Called after LateUpdate has already popped it, so it does not call DeleteCloseFunc. It runs
	/// only the OK callback, whichever buttons were shown.
	/// </summary>
	private void CloseMessagePopup(bool value)
	{
		this._gameObject.SetActive(false);
		if (this._okAction != null)
		{
			this._okAction(true);
		}
		if (this._messageQueue.Count <= 0)
		{
			this.StartCoroutine("CloseProc");
		}
	}

	public void AddCloseFunc(Action<bool> action)
	{
		this._popupOnStack.Push(action);
	}

	public void DeleteCloseFunc()
	{
		if (this._popupOnStack.Count > 0)
		{
			this._popupOnStack.Pop();
		}
	}

	public void AllClearCloseFunc()
	{
		this._popupOnStack.Clear();
	}

	private void LateUpdate()
	{
		if (SingletonMonoBehaviour<GameManager>.Instance._isLoading)
		{
			return;
		}
		// Escape is ignored while loading or fading, while the daily popup is on, during card
		// processing in play, or when clicks or Escape are disabled.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!SingletonMonoBehaviour<GameManager>.Instance.CAN_CLICK)
			{
				return;
			}
			if (!SingletonMonoBehaviour<GameManager>.Instance.CAN_ESC)
			{
				return;
			}
			if (SingletonMonoBehaviour<GameManager>.Instance._isLoading)
			{
				return;
			}
			if (SingletonMonoBehaviour<GameManager>.Instance._isFade)
			{
				return;
			}
			if (SingletonMonoBehaviour<GameManager>.Instance._isDailyPopupOn)
			{
				return;
			}
			switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
			{
			case GAME_STATUS.LOBBY:
				// With no close callbacks, the lobby asks whether to quit, and Yes calls GameQuit.
				// The quit popup then pushes its own callback, so a second Escape closes it
				// instead of opening another.
				if (this._popupOnStack.Count <= 0)
				{
					this.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(42), SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(2), BUTTON_KIND.YES | BUTTON_KIND.NO, new Action<bool>(SingletonMonoBehaviour<GameManager>.Instance.GameQuit), null, null);
				}
				else
				{
					this._popupOnStack.Pop()(true);
				}
				break;
			case GAME_STATUS.PLAY:
				if (SingletonMonoBehaviour<CardManager>.Instance._isCardProcessing)
				{
					return;
				}
				// In play, an empty stack opens the pause screen and pushes ClosePause, so the
				// next Escape closes the pause screen.
				if (this._popupOnStack.Count <= 0)
				{
					SingletonMonoBehaviour<StageManager>.Instance.SetPause(true);
					this.AddCloseFunc(new Action<bool>(SingletonMonoBehaviour<StageManager>.Instance.ClosePause));
				}
				else
				{
					this._popupOnStack.Pop()(true);
				}
				break;
			default:
				if (this._popupOnStack.Count > 0)
				{
					this._popupOnStack.Pop()(true);
				}
				break;
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
