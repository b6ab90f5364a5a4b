/*
 * Serializable store-product record with price, display price, id and receipt flag. The
 * constructor sets the present count to 0 and the purchase kind to NONE.
 */
using System;
using UnityEngine;

[Serializable]
public struct PRODUCT_INFO
{
    public decimal _price;
    public string _priceString;
    public string _id;
    public bool _hasReceipt;
    public int _presentCount;
    public PURCHASE_KIND _purchaseKind;

    public PRODUCT_INFO(decimal price, string priceString, string id, bool hasReceipt)
    {
        _price = price; 
        _priceString = priceString; 
        _id = id; 
        _hasReceipt = hasReceipt;

        _presentCount = 0;
        _purchaseKind = PURCHASE_KIND.NONE;
    }
}
