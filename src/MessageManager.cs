using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in Korean, English and Japanese, from the GameData table "message"
/// (columns id,ko,en,ja), and the language and fonts they are shown in.
/// </summary>
public class MessageManager : SingletonMonoBehaviour<MessageManager>
{
    private const string _languageKey = "language";

    // The table's column for each LANGUAGE, in enum order.
    private static readonly string[] _columns = { "ko", "en", "ja" };

    /// <summary>
    /// The fonts labels switch between, indexed by FONT_KIND (MALGUN, MALGUNBD, MEIRYO).
    /// </summary>
    public UIFont[] _fonts = new UIFont[3];

    public LANGUAGE _language { get; private set; }

    // Texts by message id, one entry a LANGUAGE.
    private Dictionary<int, string[]> _messages = new Dictionary<int, string[]>();

    /// <summary>
    /// Takes the language saved under "language" (a SystemLanguage, as UIConfig writes it), else
    /// the device's; Korean and Japanese are kept and any other language shows English.
    /// </summary>
    public void SetLanguage()
    {
        SystemLanguage language = Application.systemLanguage;
        if (EncryptedPlayerPrefs.HasKey(_languageKey))
        {
            language = (SystemLanguage)EncryptedPlayerPrefs.GetInt(_languageKey);
        }

        switch (language)
        {
            case SystemLanguage.Korean:
                _language = LANGUAGE.KOR;
                break;
            case SystemLanguage.Japanese:
                _language = LANGUAGE.JPN;
                break;
            default:
                _language = LANGUAGE.ENG;
                break;
        }
    }

    /// <summary>
    /// Reads every row of the message table; GameData.InitGamedata must have loaded it. In the
    /// file '@' stands for a comma (GameData turns it back).
    /// </summary>
    public void LoadMessage()
    {
        List<Hashtable> rows = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from message");
        for (int i = 0; i < rows.Count; i++)
        {
            string[] texts = new string[_columns.Length];
            for (int j = 0; j < _columns.Length; j++)
            {
                texts[j] = (string)rows[i][_columns[j]];
            }
            _messages[int.Parse((string)rows[i]["id"])] = texts;
        }
    }

    /// <summary>
    /// The text of message id in the current language.
    /// </summary>
    public string GetMessage(int id)
    {
        return _messages[id][(int)_language];
    }
}
