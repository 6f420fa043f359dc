/*
 * Cost paid in lives. It is purchasable when enough lives remain, and Purchase consumes them, logs
 * the outcome through the currency-cost analytics call and reports it synchronously.
 */
using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[Serializable]
public class LifeCost : BaseCostData
{
    [SerializeField]
    private int _cost = 0;
    
    public override bool Purchasable => LivesManager.Instance.Lives >= _cost;

    public override void Purchase(Action<bool> callback)
    {
        var success = LivesManager.Instance.ConsumeLives(_cost, true);
        
        StoreAnalytics.Instance.LogPurchaseCurrencyCostResult(this, _cost, success);
        
        callback?.Invoke(success);
    }
}
