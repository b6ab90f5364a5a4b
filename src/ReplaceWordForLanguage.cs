/*
 * Keeps a UILabel's text and bitmap font in step with MessageManager's current language. The text
 * is message number _index. Japanese switches the label to the MEIRYO font, and every other
 * language restores the font the label started with.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UILabel))]
public class ReplaceWordForLanguage : MonoBehaviour 
{
	private UILabel _label = null;
	public int 	_index;

	private FONT_KIND _defaultFontKind;
	private FONT_KIND _currentFontKind;

	void Awake()
	{
		// Records the label's own font kind by matching its font name against MessageManager's
		// fonts. Any font other than MALGUN or MALGUNBD counts as MEIRYO.
		_label = transform.GetComponent<UILabel>();
		if (_label.bitmapFont.name.Equals(SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUN].name)) {
			_defaultFontKind = FONT_KIND.MALGUN;
		}	
		else if (_label.bitmapFont.name.Equals(SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUNBD].name)) {
			_defaultFontKind = FONT_KIND.MALGUNBD;
		}
		else {
			_defaultFontKind = FONT_KIND.MEIRYO;
		}
	}

	void OnEnable()
	{
		Refresh();
	}

	void Start()
	{
		_label.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(_index);
	}

	public void Refresh()
	{
		// Guards a Refresh that arrives before Awake has cached the label.
		if(null == _label) {
			return;
		}

		LANGUAGE lang = SingletonMonoBehaviour<MessageManager>.Instance._language;

		switch(lang) {
		case LANGUAGE.JPN:
			if (_currentFontKind != FONT_KIND.MEIRYO) {
				_label.bitmapFont = SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MEIRYO];
				_currentFontKind = FONT_KIND.MEIRYO;
			}
			break;

		default:
			// If the default is MEIRYO, the inner switch has no matching case and the font stays
			// as it is. _currentFontKind starts at the enum's default value, which decides whether
			// the first Refresh reassigns the font.
			if (_currentFontKind != _defaultFontKind) {
				switch(_defaultFontKind) {
				case FONT_KIND.MALGUN:
					_label.bitmapFont = SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUN];
					_currentFontKind = FONT_KIND.MALGUN;
					break;

				case FONT_KIND.MALGUNBD:
					_label.bitmapFont = SingletonMonoBehaviour<MessageManager>.Instance._fonts[(int)FONT_KIND.MALGUNBD];
					_currentFontKind = FONT_KIND.MALGUNBD;
					break;
				}
			}
			break;
		}

		_label.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(_index);
	}
}
