using System.Collections;
using System.Collections.Generic;
using System.Text;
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

    private StringBuilder _sb = new StringBuilder();

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Takes the language saved under "language" (a SystemLanguage, as UIConfig writes it), else
    /// the device's; Korean and Japanese are kept and any other language shows English.
    /// </summary>
    public void SetLanguage()
    {
        SystemLanguage language = Application.systemLanguage;
        if (EncryptedPlayerPrefs.HasKey(_languageKey))
        {
            language = (SystemLanguage)EncryptedPlayerPrefs.GetInt(_languageKey, (int)SystemLanguage.English);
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
    /// file '@' stands for a comma (GameData turns it back) and the two characters \n for a line
    /// break.
    /// </summary>
    public void LoadMessage()
    {
        _messages.Clear();

        // GetGameData throws on a table that was never loaded.
        if (!SingletonMonoBehaviour<GameData>.Instance.hashItemListData.ContainsKey("message"))
        {
            Debug.LogError("MessageManager: the message table is not loaded");
            return;
        }

        List<Hashtable> rows = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from message");
        for (int i = 0; i < rows.Count; i++)
        {
            int id;
            if (!int.TryParse(rows[i]["id"] as string, out id))
            {
                continue;
            }

            string[] texts = new string[_columns.Length];
            for (int j = 0; j < _columns.Length; j++)
            {
                string text = rows[i][_columns[j]] as string;
                texts[j] = text == null ? string.Empty : text.Replace("\\n", "\n");
            }
            _messages[id] = texts;
        }
    }

    /// <summary>
    /// The text of message id in the current language; an empty cell falls back to English, and
    /// an unknown id gives an empty string.
    /// </summary>
    public string GetMessage(int id)
    {
        string[] texts;
        if (!_messages.TryGetValue(id, out texts))
        {
            _sb.Length = 0;
            _sb.Append("MessageManager: no message ").Append(id);
            Debug.LogWarning(_sb.ToString());
            return string.Empty;
        }

        int index = (int)_language;
        if (index < 0 || index >= texts.Length || string.IsNullOrEmpty(texts[index]))
        {
            index = (int)LANGUAGE.ENG;
        }
        return texts[index];
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
