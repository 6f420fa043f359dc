/*
 * Cost paid in currency. It is purchasable when the balance covers the price, and Purchase spends
 * that price, logs the outcome to store analytics and reports the result synchronously.
 */
using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[Serializable]
public class CurrencyCost : BaseCostData
{
    [SerializeField]
    private int _price;

    public override bool Purchasable => CurrencyManager.Instance.Currency >= _price;

    public override void Purchase(Action<bool> callback)
    {
        var success = CurrencyManager.Instance.SpendCurrency(_price, true);
        
        StoreAnalytics.Instance.LogPurchaseCurrencyCostResult(this, _price, success);
        
        callback?.Invoke(success);
    }
}
