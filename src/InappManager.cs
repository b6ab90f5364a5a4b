using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Store;

/// <summary>
/// In-app purchases through the device's store. Init connects with the shop's product ids and hands
/// the store's answer to UIShop; a pack is granted only when the store answers a purchase as paid.
/// </summary>
public class InappManager
{
    private static InappManager _instance;

    // Store ids in PURCHASE_KIND order (NOADS = 0 ... SPECIAL = 8), as UIShop.RefreshPrice lists them.
    private readonly string[] _productIds = new string[]
    {
        "solnoads",
        "solonecard",
        "solhint5",
        "solhint25",
        "solundo5",
        "solundo25",
        "solshuffle5",
        "solshuffle25",
        "solspecial",
    };

    private const string _dollarCode = "USD";

    private List<StoreProduct> _products = new List<StoreProduct>();
    private StringBuilder _sb = new StringBuilder();

    public static InappManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new InappManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Asks the store for the shop's products; UIShop.RefreshPrice runs once it answers (a later frame).
    /// </summary>
    public void Init()
    {
        InAppStore.Connect(_productIds, OnStoreReady);
    }

    private void OnStoreReady(List<StoreProduct> products)
    {
        _products = products;
        SingletonMonoBehaviour<UIShop>.Instance.RefreshPrice();
    }

    /// <summary>
    /// One PRODUCT_INFO for each product the store answered with (empty before it answers).
    /// </summary>
    public List<PRODUCT_INFO> LogMetaData()
    {
        List<PRODUCT_INFO> infos = new List<PRODUCT_INFO>();

        for (int i = 0; i < _products.Count; ++i)
        {
            infos.Add(new PRODUCT_INFO(_products[i].price, _products[i].priceString, _products[i].id, _products[i].hasReceipt));
        }

        return infos;
    }

    /// <summary>
    /// Asks the store to buy the pack of kind; the pack is granted when, and only when, the store's
    /// answer for that product is paid.
    /// </summary>
    public void InappPurchase(PURCHASE_KIND kind)
    {
        string productId = _productIds[(int)kind];
        StoreProduct product = _products.Find(p => p.id == productId);

        InAppStore.Purchase(productId, (string answeredId, bool isPaid) =>
        {
            if (isPaid)
            {
                OnPaid(kind, product);
            }
        });
    }

    private void OnPaid(PURCHASE_KIND kind, StoreProduct product)
    {
        GrantPack(kind);

        SingletonMonoBehaviour<UIShop>.Instance.RefreshNoAds();
        SingletonMonoBehaviour<UIShop>.Instance.RefreshOneCard();

        SingletonMonoBehaviour<IngameUIController>.Instance.SetHint();
        SingletonMonoBehaviour<IngameUIController>.Instance.SetUndo();
        SingletonMonoBehaviour<IngameUIController>.Instance.SetShuffle();

        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

        string currency = GetCurrencyCode(product.priceString);

        _sb.Length = 0;
        _sb.AppendFormat("{0}.{1}", product.id, SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks);
        SingletonMonoBehaviour<FireBaseAnalyticsManager>.Instance.SetPurchaseLog(product.id, (double)product.price, currency, _sb.ToString());
    }

    private void GrantPack(PURCHASE_KIND kind)
    {
        PlayData playData = SingletonMonoBehaviour<GameManager>.Instance._playData;
        UIShop shop = SingletonMonoBehaviour<UIShop>.Instance;

        switch (kind)
        {
            case PURCHASE_KIND.NOADS:
                playData.SetNoBanner(true);
                SingletonMonoBehaviour<AdmobManager>.Instance.SetBanner(false);
                break;
            case PURCHASE_KIND.ONECARD:
                playData.SetCardSwitchItem(true);
                break;
            case PURCHASE_KIND.HINT5:
            case PURCHASE_KIND.HINT25:
                playData.SetHintItem(shop.GetPresentCount(kind));
                break;
            case PURCHASE_KIND.UNDO5:
            case PURCHASE_KIND.UNDO25:
                playData.SetUndoItem(shop.GetPresentCount(kind));
                break;
            case PURCHASE_KIND.SHUFFLE5:
            case PURCHASE_KIND.SHUFFLE25:
                playData.SetShuffleItem(shop.GetPresentCount(kind));
                break;
            case PURCHASE_KIND.SPECIAL:
                // The special pack is the three 25-packs together.
                playData.SetHintItem(shop.GetPresentCount(PURCHASE_KIND.HINT25));
                playData.SetUndoItem(shop.GetPresentCount(PURCHASE_KIND.UNDO25));
                playData.SetShuffleItem(shop.GetPresentCount(PURCHASE_KIND.SHUFFLE25));
                break;
        }
    }

    /// <summary>
    /// The currency of a store price string: "$0.99" gives USD, another symbol is passed on as written.
    /// </summary>
    private string GetCurrencyCode(string priceString)
    {
        _sb.Length = 0;

        for (int i = 0; i < priceString.Length; ++i)
        {
            char c = priceString[i];
            if (!char.IsDigit(c) && c != '.' && c != ',' && !char.IsWhiteSpace(c))
            {
                _sb.Append(c);
            }
        }

        string symbol = _sb.ToString();
        return ("$" == symbol) ? _dollarCode : symbol;
    }
}
