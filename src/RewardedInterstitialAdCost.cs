/*
 * Cost paid by watching a rewarded interstitial ad for this zone. Purchase checks connectivity and
 * asks AdvertManager to show the ad with this object as sender; the result comes back through the
 * manager's completion event.
 */
using System;
using VelraVel.Common.Runtime.Gui;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[Serializable]
public class RewardedInterstitialAdCost : BaseCostData
{
    [SerializeField]
    private string _zoneId = null;

    private AdvertManager _adManager;
    
    private Action<bool> _callback;

    public override void Purchase(Action<bool> callback)
    {
        // Subscribes only on the first Purchase, so each instance handles the completion event
        // once per ad.
        if (_adManager == null)
        {
            _adManager = AdvertManager.Instance;
            _adManager.OnRewardedInterstitialCompleted += OnRewardedAdCompleted;
        }
        
        _callback = callback;
        InternetChecker.Instance.CheckInternet(internetAccess =>
        {
            if (internetAccess)
            {
                _adManager.ShowRewardedInterstitial(this);
            }
            else
            {
                // With no connection the purchase fails; the user also sees a popup for five seconds.
                StoreAnalytics.Instance.LogPurchaseCostResult(this, "rewarded-ad", false, "No internet connection");
                PopupManager.GetPopupInstance(null, "Information Popup", null, null, null, null).SetMessage("No internet connection.\nTry again later.").Show(5.0f);
                _callback?.Invoke(false);
            }
        });
    }

    private void OnRewardedAdCompleted(object sender, bool success)
    {
        // The manager's event fires for every ad cost, so only completions started by this
        // instance are answered.
        if (!ReferenceEquals(sender, this))
        {
            return;
        }
        
        StoreAnalytics.Instance.LogPurchaseCostResult(this, "rewarded-ad", success, null);
        
        _callback?.Invoke(success);
    }
}
