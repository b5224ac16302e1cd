// Stand-in for the Google Mobile Ads Unity plugin: an interstitial. Loads and shows answer on a later frame.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        // Follows a tap through the ad; nobody taps one here.
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

        public void LoadAd(AdRequest request)
        {
            Later(() =>
            {
                if (string.IsNullOrEmpty(adUnitId))
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // A shown ad is used up: it must be loaded again before the next show.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                if (!destroyed)
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }

        // Runs on a later frame on the main thread, unless the ad has been destroyed by then.
        void Later(Action action)
        {
            UnityEngine.Engine.Post(() =>
            {
                if (!destroyed)
                    action();
            });
        }
    }
}
