// Stand-in for the Audience Network Unity SDK: an interstitial. Loads and shows answer on a later frame.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        readonly AdState state;

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        // Follows a tap on the ad; nobody taps one here.
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId)
        {
            state = new AdState(placementId);
        }

        public void Register(GameObject gameObject)
        {
            state.Register(gameObject);
        }

        public void LoadAd()
        {
            state.Later(() =>
            {
                if (!state.HasFill)
                {
                    InterstitialAdDidFailWithError?.Invoke("No fill");
                    return;
                }
                state.Loaded = true;
                InterstitialAdDidLoad?.Invoke();
            });
        }

        public bool IsValid()
        {
            return state.IsValid;
        }

        // Impression, close, then the ad's screen goes away; a callback that disposes the ad stops
        // the rest. A shown ad is used up: it must be loaded again before the next show.
        public void Show()
        {
            if (!state.IsValid)
                return;
            state.Loaded = false;
            state.Later(() =>
            {
                InterstitialAdWillLogImpression?.Invoke();
                if (state.Disposed)
                    return;
                interstitialAdDidClose?.Invoke();
                if (state.Disposed)
                    return;
                interstitialAdActivityDestroyed?.Invoke();
            });
        }

        public void Dispose()
        {
            state.Dispose();
        }
    }
}
