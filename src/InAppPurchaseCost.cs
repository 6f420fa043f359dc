/*
 * Cost paid through an in-app purchase of the configured product id. The result arrives
 * asynchronously from InAppPurchaseManager, is logged with any error, and is then passed to the
 * stored caller callback.
 */
using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[Serializable]
public class InAppPurchaseCost : BaseCostData
{
    [SerializeField]
    private string _productId = null;

    private Action<bool> _callback;

    public string ProductId => _productId;

    public override void Purchase(Action<bool> callback)
    {
        _callback = callback;
        InAppPurchaseManager.Instance.PurchaseProduct(_productId, OnStorePurchaseProductCallback);
    }

    private void OnStorePurchaseProductCallback(bool success, string error)
    {
        StoreAnalytics.Instance.LogPurchaseCostResult(this, "in-app-purchase", success, error);
        _callback?.Invoke(success);
    }
}
