// Stand-in for the ad service's AdvertManager: it plays no advert; a rewarded interstitial completes for
// its sender on a later frame, successfully only while the device is online then.
using System;
using UnityEngine;

public class AdvertManager
{
    public static AdvertManager Instance { get; private set; } = new AdvertManager();

    public event Action<object, bool> OnRewardedInterstitialCompleted;

    public void ShowRewardedInterstitial(object sender)
    {
        Debug.Log("Ads: rewarded interstitial requested (no advert is played here)");
        Engine.Later(() => OnRewardedInterstitialCompleted?.Invoke(sender, Application.internetReachability != NetworkReachability.NotReachable));
    }

    internal static void Reset() => Instance = new AdvertManager();
}
