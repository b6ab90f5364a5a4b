using UnityEngine;

/// <summary>
/// Keeps one label's font in step with the current language; Refresh must be called again after the
/// language changes, since Awake runs it only once.
/// </summary>
public class FontChange : MonoBehaviour
{
    public UILabel _label;

    private FONT_KIND _defaultFontKind;             // 기본 폰트(현재 스크립트가 붙어있는 라벨의 기본 폰트)
    private FONT_KIND _currentFontKind;             // 폰트 갱신할 때 어떤 폰트를 사용했는지 체크

    // Awake는 처음 한번만 호출된다.
    private void Awake()
    {
        if(null == _label)      // 폰트를 갱신해 줄 라벨
        {
            _label = transform.GetComponent<UILabel>();
        }
        
        // The default is detected by comparing font names against the shared font list, so any
        // font other than the two regular fonts is treated as the Japanese one.
        if(_label.bitmapFont.name.Equals(MessageManager.Instance._fonts[(int)FONT_KIND.MALGUN].name))                   // 기본 폰트가 맑은 고딕일 경우
        {
            _defaultFontKind = FONT_KIND.MALGUN;
        }
        else if(_label.bitmapFont.name.Equals(MessageManager.Instance._fonts[(int)FONT_KIND.MALGUNBD].name))            // 기본 폰트가 맑은 고딕 볼드일 경우
        {
            _defaultFontKind = FONT_KIND.MALGUNBD;
        }
        else                                                                                                            // 기본 폰트가 명조일 경우
        {
            _defaultFontKind = FONT_KIND.MEIRYO;
        }
        Refresh();
    }


    /*
     * 
     * - 언어가 일본어일 때, 무조건 라벨 폰트를 일본어 폰트로 세팅한다.
     * - 일본어가 아닐 경우엔 원래 사용하던 폰트로 돌린다.
     * 
     * */
    public void Refresh()
    {
        LANGUAGE _currentLanguage = MessageManager.Instance._language;

        switch(_currentLanguage)
        {
            case LANGUAGE.JPN:                                                                           // 일본어 폰트
            {
                // _currentFontKind starts at the enum's default value, so the first Refresh only
                // assigns a font when that value differs from the target.
                if(_currentFontKind != FONT_KIND.MEIRYO)
                {
                    _label.bitmapFont = MessageManager.Instance._fonts[(int)FONT_KIND.MEIRYO];
                    _currentFontKind = FONT_KIND.MEIRYO;
                }
                break;
            }

            default:                                                                                      // 나머지 언어의 경우 초기 설정된 폰트로 돌려준다.
            {
                // A label whose default is MEIRYO matches no inner case, so outside Japanese it
                // keeps whatever font it holds.
                if (_currentFontKind != _defaultFontKind)
                {
                    switch (_defaultFontKind)
                    {
                        case FONT_KIND.MALGUN:                       // 원래 맑은 고딕을 사용했었을 경우
                            {
                                _label.bitmapFont = MessageManager.Instance._fonts[(int)FONT_KIND.MALGUN];
                                _currentFontKind = FONT_KIND.MALGUN;
                                break;
                            }
                        case FONT_KIND.MALGUNBD:                     // 원래 맑은 고딕 볼명을 사용했었을 경우
                            {
                                _label.bitmapFont = MessageManager.Instance._fonts[(int)FONT_KIND.MALGUNBD];
                                _currentFontKind = FONT_KIND.MALGUNBD;
                                break;
                            }
                    }

                    
                }
                break;
            }
        }
    }
}
