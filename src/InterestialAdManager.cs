using System;
using TapsellSDK;
using UnityEngine;

/// <summary>
/// Requests a rewarded ad from Tapsell, shows it, and reports the result with the SDK's error text.
/// </summary>
public class InterestialAdManager : MonoBehaviour
{
    private static InterestialAdManager _instance;
    public string ZoneId;

    public static InterestialAdManager Instance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<InterestialAdManager>());
        }
    }

    public void ShowAd(Action<AdShowResult, string> onResult)
    {
        Tapsell.setRewardListener(result =>
        {
            onResult(result.completed && result.rewarded ? AdShowResult.Showed : AdShowResult.Failed, null);
        });
        Tapsell.requestAd(ZoneId, false,
            ad => Tapsell.showAd(ad, new TapsellShowOptions()),
            zoneId => onResult(AdShowResult.Failed, null),
            error => onResult(AdShowResult.Failed, error.message));
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
