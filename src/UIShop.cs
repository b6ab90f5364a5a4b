/*
 * Runs the in-app shop popup. RefreshPrice builds a table of nine purchase kinds with bundle
 * counts, prices and store ids, tags each store product with its kind by id and fills the price
 * labels. Open saves the current game status and card-switch flag, switches to SHOP and registers
 * CloseFunc. Close and CloseFunc restore that status and can reopen game mode. ClickPurchase shows
 * a confirmation, OnClickPurchase buys the saved kind, and both ClickPurchase and GetPresentCount
 * read the table RefreshPrice fills.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
public class UIShop : SingletonMonoBehaviour<UIShop>
{
    [SerializeField]
    public GameObject _popup;
    [SerializeField]
    public GameObject _resotre;

    [SerializeField]
    public UISprite _noadsBtnSpr;
    [SerializeField]
    public UIButtonClick _noadsBtn;
    [SerializeField]
    public UILabel _noadsPriceLabel;
    [SerializeField]
    public UISprite _onecardBtnSpr;
    [SerializeField]
    public UIButtonClick _onecardBtn;
    [SerializeField]
    public UILabel _onecardPriceLabel;

    /// <summary>
    /// Keyed by purchase kind and rebuilt on each RefreshPrice.
    /// </summary>
    private Dictionary<PURCHASE_KIND, PRESENT_INFO> _presentInfo;
    /// <summary>
    /// Product metadata from InappManager; RefreshPrice writes the matching purchase kind into each
    /// entry.
    /// </summary>
    public List<PRODUCT_INFO> _info
    {
        get;
        private set;
    }
    /// <summary>
    /// Set by ClickPurchase, consumed by OnClickPurchase, then reset to NONE.
    /// </summary>
    PURCHASE_KIND _currentPurchaseKind;

    /// <summary>
    /// Status before the shop opened, restored when it closes.
    /// </summary>
    public GAME_STATUS _preStatus
    {
        get;
        private set;
    }

    /// <summary>
    /// Index 0 colours a buyable button and index 1 greys out an owned item.
    /// </summary>
    private Color[] _btnColors = { new Color(0.121f, 0.823f, 0.815f, 1f),
                                    new Color(0.478f, 0.478f, 0.478f, 1f) };

    /// <summary>
    /// Slots 0 to 6 hold the hint5, hint25, undo5, undo25, shuffle5, shuffle25 and special prices,
    /// in that order.
    /// </summary>
    public UILabel[] _priceLabel;

    /// <summary>
    /// Card-switch ownership captured at Open so closing can tell whether it changed during the
    /// visit.
    /// </summary>
    private bool _preOneCardItem = false;

    protected override void Awake()
    {
        base.Awake();
        // The purchase manager is initialised here, before RefreshPrice asks it for product
        // metadata.
        InappManager.Instance.Init();

        _resotre.SetActive(false);

    }

    public void RefreshPrice()
    {
        // The dictionary is cleared rather than appended to, because Add throws on a key that
        // already exists when prices are refreshed again.
        if (_presentInfo == null)
            _presentInfo = new Dictionary<PURCHASE_KIND, PRESENT_INFO>();
        else
            _presentInfo.Clear();

        // Integers 0 to 8 are cast to PURCHASE_KIND; a value matching no case is still added, with
        // default fields.
        for (int i = 0; i < 9; ++i)
        {
            PRESENT_INFO info = new PRESENT_INFO();

            switch ((PURCHASE_KIND)i)
            {
                case PURCHASE_KIND.NOADS:
                    info._count = 1;
                    info._price = 2000;
                    info._storeId = "solnoads";
                    break;
                case PURCHASE_KIND.ONECARD:
                    info._count = 1;
                    info._price = 2000;
                    info._storeId = "solonecard";
                    break;
                case PURCHASE_KIND.HINT5:
                    // Bundle counts come from FireBaseDatabaseManager on each refresh instead of
                    // being fixed here.
                    info._count = FireBaseDatabaseManager.Instance._hint5Count;
                    info._price = 1000;
                    info._storeId = "solhint5";
                    break;
                case PURCHASE_KIND.HINT25:
                    info._count = FireBaseDatabaseManager.Instance._hint25Count;
                    info._price = 4000;
                    info._storeId = "solhint25";
                    break;
                case PURCHASE_KIND.UNDO5:
                    info._count = FireBaseDatabaseManager.Instance._undo5Count;
                    info._price = 1000;
                    info._storeId = "solundo5";
                    break;
                case PURCHASE_KIND.UNDO25:
                    info._count = FireBaseDatabaseManager.Instance._undo25Count;
                    info._price = 4000;
                    info._storeId = "solundo25";
                    break;
                case PURCHASE_KIND.SHUFFLE5:
                    info._count = FireBaseDatabaseManager.Instance._shuffle5Count;
                    info._price = 2000;
                    info._storeId = "solshuffle5";
                    break;
                case PURCHASE_KIND.SHUFFLE25:
                    info._count = FireBaseDatabaseManager.Instance._shuffle25Count;
                    info._price = 7000;
                    info._storeId = "solshuffle25";
                    break;
                case PURCHASE_KIND.SPECIAL:
                    // The special bundle count is the sum of the three 25-packs; if each were 25,
                    // it would be 75.
                    info._count = FireBaseDatabaseManager.Instance._hint25Count + FireBaseDatabaseManager.Instance._undo25Count + FireBaseDatabaseManager.Instance._shuffle25Count;
                    info._price = 9900;
                    info._storeId = "solspecial";
                    break;
            }

            // Keeps the loop value so the kind can be recovered from the record when matching
            // store ids.
            info._index = i;

            _presentInfo.Add((PURCHASE_KIND)info._index, info);
        }

        _info = InappManager.Instance.LogMetaData();

        // For each store product, a linear search finds the first entry with the same store id;
        // unmatched products keep their existing kind.
        for (int i = 0; i < _info.Count; ++i)
        {
            var _it = _presentInfo.Values.GetEnumerator();

            while (_it.MoveNext())
            {
                PRESENT_INFO info = (PRESENT_INFO)_it.Current;

                if (_info[i]._id.Equals(info._storeId))
                {
                    // The entry is copied out, tagged and written back so the list itself holds
                    // the new kind.
                    PRODUCT_INFO info2 = _info[i];
                    info2._purchaseKind = (PURCHASE_KIND)info._index;
                    _info[i] = info2;
                    break;
                }
            }
        }

        // Labels show the store's formatted price string, not the _price values set above.
        for (int i = 0; i < _info.Count; ++i)
        {
            switch (_info[i]._id)
            {
                case "solhint5":
                    _priceLabel[0].text = _info[i]._priceString;
                    break;
                case "solhint25":
                    _priceLabel[1].text = _info[i]._priceString;
                    break;
                case "solundo5":
                    _priceLabel[2].text = _info[i]._priceString;
                    break;
                case "solundo25":
                    _priceLabel[3].text = _info[i]._priceString;
                    break;
                case "solshuffle5":
                    _priceLabel[4].text = _info[i]._priceString;
                    break;
                case "solshuffle25":
                    _priceLabel[5].text = _info[i]._priceString;
                    break;
                case "solspecial":
                    _priceLabel[6].text = _info[i]._priceString;
                    break;
                case "solnoads":
                    _noadsPriceLabel.text = _info[i]._priceString;
                    break;
                case "solonecard":
                    _onecardPriceLabel.text = _info[i]._priceString;
                    break;
            }
        }

        // Ownership runs after the labels are set, so an owned item's label text is replaced.
        RefreshNoAds();
        RefreshOneCard();
    }

    public void Open(string param = null)
    {
        // Village particles are turned off while the popup is open; both close paths turn them
        // back on.
        if (null != UIVillage.Instance._currentAge)
            UIVillage.Instance._currentAge.SwitchParticle(false);

        // 팝업 소리 재생
        SoundManager.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.POPUP);

        // Captured before any purchase can change the card-switch flag.
        _preOneCardItem = GameManager.Instance._playData._isCardSwitchItem;
        _preStatus = StageManager.Instance._gameStatus;
        StageManager.Instance.SetGameStatus(GAME_STATUS.SHOP);
        _popup.SetActive(true);

        // Lets MessagePopupManager close the shop through CloseFunc; Close removes the callback
        // instead.
        MessagePopupManager.Instance.AddCloseFunc(CloseFunc);

        RefreshNoAds();
        RefreshOneCard();
    }

    void ClickPurchase(string param)
    {
        // The parameter is the numeric value of the kind as text; non-numeric text makes
        // Convert.ToInt32 throw.
        _currentPurchaseKind = (PURCHASE_KIND)System.Convert.ToInt32(param);

        switch (_currentPurchaseKind)
        {
            case PURCHASE_KIND.HINT5:
            case PURCHASE_KIND.HINT25:
                // Every kind uses the same title message; the hint, undo and shuffle bodies insert
                // the bundle count from the table.
                MessagePopupManager.Instance.PopupMessage(MessageManager.Instance.GetMessage(42),
                   string.Format(MessageManager.Instance.GetMessage(5), _presentInfo[_currentPurchaseKind]._count), BUTTON_KIND.DOUBLE,
                   OnClickPurchase, null);

                break;
            case PURCHASE_KIND.UNDO5:
            case PURCHASE_KIND.UNDO25:
                MessagePopupManager.Instance.PopupMessage(MessageManager.Instance.GetMessage(42),
                   string.Format(MessageManager.Instance.GetMessage(52), _presentInfo[_currentPurchaseKind]._count), BUTTON_KIND.DOUBLE,
                   OnClickPurchase, null);

                break;
            case PURCHASE_KIND.SHUFFLE5:
            case PURCHASE_KIND.SHUFFLE25:
                MessagePopupManager.Instance.PopupMessage(MessageManager.Instance.GetMessage(42),
                   string.Format(MessageManager.Instance.GetMessage(68), _presentInfo[_currentPurchaseKind]._count), BUTTON_KIND.DOUBLE,
                   OnClickPurchase, null);

                break;
            case PURCHASE_KIND.SPECIAL:
                MessagePopupManager.Instance.PopupMessage(MessageManager.Instance.GetMessage(42),
                    MessageManager.Instance.GetMessage(53), BUTTON_KIND.DOUBLE,
                   OnClickPurchase, null);

                break;
            case PURCHASE_KIND.ONECARD:
                MessagePopupManager.Instance.PopupMessage(MessageManager.Instance.GetMessage(42),
                MessageManager.Instance.GetMessage(54), BUTTON_KIND.DOUBLE,
                   OnClickPurchase, null);
                break;
            case PURCHASE_KIND.NOADS:
                MessagePopupManager.Instance.PopupMessage(MessageManager.Instance.GetMessage(42),
                       MessageManager.Instance.GetMessage(7), BUTTON_KIND.DOUBLE,
                   OnClickPurchase, null);
                break;
        }
    }

    void ClickRestore(string param)
    {
    }


    void OnClickPurchase(bool value)
    {
        // Buys the kind saved by ClickPurchase, then resets it so a later confirmation without a
        // new selection sends NONE.
        InappManager.Instance.InappPurchase(_currentPurchaseKind);
        _currentPurchaseKind = PURCHASE_KIND.NONE;
    }

    /// <summary>
    /// Kinds missing from the table report 0.
    /// </summary>
    public int GetPresentCount(PURCHASE_KIND kind)
    {
        if (_presentInfo.ContainsKey(kind))
            return _presentInfo[kind]._count;

        return 0;
    }
    public void RefreshNoAds()
    {
        // An owned no-ads item is greyed, its button disabled and its label replaced by message
        // 10; otherwise the button is re-enabled.
        if (GameManager.Instance._playData._isNoBanner)
        {
            _noadsBtnSpr.color = _btnColors[1];
            _noadsBtn.SetActive(false);
            _noadsPriceLabel.text = MessageManager.Instance.GetMessage(10);
        }
        else
        {
            _noadsBtnSpr.color = _btnColors[0];
            _noadsBtn.SetActive(true);
        }
    }
    public void RefreshOneCard()
    {
        // Same pattern for the card-switch item, driven by its own play-data flag.
        if (GameManager.Instance._playData._isCardSwitchItem)
        {
            _onecardBtnSpr.color = _btnColors[1];
            _onecardBtn.SetActive(false);
            _onecardPriceLabel.text = MessageManager.Instance.GetMessage(10);
        }
        else
        {
            _onecardBtnSpr.color = _btnColors[0];
            _onecardBtn.SetActive(true);
        }

    }

    /// <summary>
    /// Reached through the close callback registered in Open, so it doesn't unregister anything
    /// itself.
    /// </summary>
    void CloseFunc(bool value)
    {
        if (null != UIVillage.Instance._currentAge)
            UIVillage.Instance._currentAge.SwitchParticle(true);

        _popup.SetActive(false);

        StageManager.Instance.SetGameStatus(_preStatus);

        // Game mode is reopened only if card-switch ownership changed during the visit and the
        // shop wasn't opened from the lobby.
        if (_preOneCardItem != GameManager.Instance._playData._isCardSwitchItem
            && _preStatus != GAME_STATUS.LOBBY)
            StageManager.Instance.OpenClickGameMode();
    }
    void Close(string param)
    {
        if (null != UIVillage.Instance._currentAge)
            UIVillage.Instance._currentAge.SwitchParticle(true);

        // Removes the callback registered in Open so it cannot run a second time.
        MessagePopupManager.Instance.DeleteCloseFunc();
        _popup.SetActive(false);

        StageManager.Instance.SetGameStatus(_preStatus);

        if (_preOneCardItem != GameManager.Instance._playData._isCardSwitchItem
            && _preStatus != GAME_STATUS.LOBBY)
            StageManager.Instance.OpenClickGameMode();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
