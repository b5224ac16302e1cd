// Stand-in for the Audience Network Unity SDK: a banner. Loads answer on a later frame; the impression is
// logged on a later frame after the first show of each loaded ad.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class AdView
    {
        readonly AdState state;
        bool impressionLogged;

        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        // Follows a tap on the banner; nobody taps one here.
        public Action AdViewDidClick;

        public AdView(string placementId, AdSize size)
        {
            state = new AdState(placementId);
        }

        public bool Visible { get; private set; }

        public static implicit operator bool(AdView adView)
        {
            return !ReferenceEquals(adView, null) && !adView.state.Disposed;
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
                    AdViewDidFailWithError?.Invoke("No fill");
                    return;
                }
                state.Loaded = true;
                impressionLogged = false;
                AdViewDidLoad?.Invoke();
            });
        }

        public bool IsValid()
        {
            return state.IsValid;
        }

        public void Show(AdPosition position)
        {
            PutOnScreen();
        }

        public void Show(double y)
        {
            PutOnScreen();
        }

        // A banner stays loaded while shown; showing it again only moves it.
        void PutOnScreen()
        {
            if (!state.IsValid)
                return;
            Visible = true;
            if (impressionLogged)
                return;
            impressionLogged = true;
            state.Later(() => AdViewWillLogImpression?.Invoke());
        }

        public void Dispose()
        {
            state.Dispose();
            Visible = false;
        }
    }
}
