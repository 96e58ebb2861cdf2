// Stand-in for the Tapsell ad SDK's Tapsell class, with only what InterestialAdManager calls: an ad
// is always available, and showing it finishes completed and rewarded.
using System;

namespace TapsellSDK
{
    public static class Tapsell
    {
        static Action<TapsellAdFinishedResult> rewardListener;

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
        {
            rewardListener = listener;
        }

        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable, Action<TapsellError> onError)
        {
            onAdAvailable(new TapsellAd { adId = Guid.NewGuid().ToString("N"), zoneId = zoneId });
        }

        public static void showAd(TapsellAd ad, TapsellShowOptions options)
        {
            UnityEngine.Debug.Log("ad shown: " + ad.zoneId);
            if (rewardListener != null)
            {
                rewardListener(new TapsellAdFinishedResult { adId = ad.adId, zoneId = ad.zoneId, completed = true, rewarded = true });
            }
        }
    }
}
