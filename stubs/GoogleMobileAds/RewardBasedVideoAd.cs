// Stand-in for the Google Mobile Ads Unity plugin: the rewarded video, one object for the whole app.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;

        static RewardBasedVideoAd()
        {
            UnityEngine.Engine.Resetting += () => instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        // Follows a tap through the ad; nobody taps one here.
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

        public void LoadAd(AdRequest request, string adUnitId)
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

        // Plays the whole video: opened, started, the reward for watching to the end, closed.
        // A shown video is used up: it must be loaded again before the next show.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        // Runs on a later frame on the main thread, unless the engine was reset meanwhile (this object is then retired).
        void Later(Action action)
        {
            UnityEngine.Engine.Post(() =>
            {
                if (instance == this)
                    action();
            });
        }
    }
}
