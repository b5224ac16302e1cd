// Stand-in for the Audience Network Unity SDK: a rewarded video. Loads and shows answer on a later frame.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class RewardedVideoAd
    {
        readonly AdState state;

        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        // Follows a tap on the ad; nobody taps one here.
        public Action RewardedVideoAdDidClick;
        public Action rewardedVideoAdComplete;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;

        public RewardedVideoAd(string placementId)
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
                    RewardedVideoAdDidFailWithError?.Invoke("No fill");
                    return;
                }
                state.Loaded = true;
                RewardedVideoAdDidLoad?.Invoke();
            });
        }

        public bool IsValid()
        {
            return state.IsValid;
        }

        // Plays the whole video: impression, complete (the reward), close, then the ad's screen goes
        // away; a callback that disposes the ad stops the rest. A shown video is used up: it must be
        // loaded again before the next show.
        public void Show()
        {
            if (!state.IsValid)
                return;
            state.Loaded = false;
            state.Later(() =>
            {
                RewardedVideoAdWillLogImpression?.Invoke();
                if (state.Disposed)
                    return;
                rewardedVideoAdComplete?.Invoke();
                if (state.Disposed)
                    return;
                RewardedVideoAdDidClose?.Invoke();
                if (state.Disposed)
                    return;
                rewardedVideoAdActivityDestroyed?.Invoke();
            });
        }

        public void Dispose()
        {
            state.Dispose();
        }
    }
}
