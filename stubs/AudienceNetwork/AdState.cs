// Stand-in for the Audience Network Unity SDK: the state every kind of ad shares.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    // One ad's placement, load state and the object its callbacks are delivered through.
    internal sealed class AdState
    {
        readonly string placementId;
        GameObject registered;

        public bool Loaded;
        public bool Disposed;

        public AdState(string placementId)
        {
            this.placementId = placementId;
        }

        // Only a real placement gets an ad.
        public bool HasFill
        {
            get { return !string.IsNullOrEmpty(placementId); }
        }

        public bool IsValid
        {
            get { return Loaded && !Disposed; }
        }

        public void Register(GameObject gameObject)
        {
            registered = gameObject;
        }

        public void Dispose()
        {
            Disposed = true;
            Loaded = false;
        }

        // Runs on a later frame on the main thread, unless by then the ad was disposed or the
        // object it was registered with destroyed.
        public void Later(Action callback)
        {
            Engine.Post(() =>
            {
                if (Disposed)
                    return;
                if (!ReferenceEquals(registered, null) && !registered)
                    return;
                callback();
            });
        }
    }
}
