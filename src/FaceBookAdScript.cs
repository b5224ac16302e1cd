/*
 * Wraps Audience Network banner, interstitial and rewarded video ads for AdManager. Each Load
 * method disposes the previous ad object, builds a new one from the current ID field and registers
 * it with AdManager.instance's game object. It then wires SDK events to AdManager's F callbacks
 * with codes 0 loaded, 1 failed or not ready, 2 complete, 3 closed, 4 clicked and 5 impression.
 * The interstitial and video Show methods check a loaded flag and the SDK's IsValid, then clear
 * the flag, so each load is shown at most once. The ID field must be set, and AdManager.instance
 * must exist, before any Load call.
 */
using UnityEngine;
using AudienceNetwork;

public class FaceBookAdScript
{
	private AudienceNetwork.InterstitialAd interstitialAd;
    private RewardedVideoAd rewardedVideoAd;
    private AdView adView;
    private AudienceNetwork.AdPosition currentAdViewPosition;
    private ScreenOrientation currentScreenOrientation;
    public string InterstitialId;
    public string VideoId;
    public string BannerId;
    /// <summary>
    /// The interstitial's and the rewarded video's loaded flags: each is set by its own load and
    /// cleared by its own show.
    /// </summary>
    bool isLoaded, isVideoLoaded, bannerLoad;
    /// <summary>
    /// This flag is shared by the interstitial and the rewarded video. Either one's load clears it,
    /// either one's close sets it, and the activity-destroyed handlers only log when it is false.
    /// </summary>
    bool didClose;
    public FaceBookAdScript()
    {
    }

    public void LoadBanner(AdPosition adPosition)
    {
        // Disposes the previous banner, shown or not, before it is replaced.
        if (adView)
        {
            adView.Dispose();
        }

        // Cleared so that HideBanner refuses to dispose the new view until ShowBanner succeeds.
        bannerLoad = false;
        adView = new AdView(BannerId, AdSize.BANNER_HEIGHT_50);
        adView.Register(AdManager.instance.gameObject);

        currentAdViewPosition = adPosition;

        // Set the adView's delegates.
        adView.AdViewDidLoad = (delegate ()
        {
            currentScreenOrientation = Screen.orientation;

            Debug.Log("Banner loaded.");
            AdManager.instance.FBannerCallBack(0, "Banner ad loaded");

        });
        adView.AdViewDidFailWithError = (delegate (string error)
        {
            Debug.Log("Banner failed to load with error: " + error);
            AdManager.instance.FBannerCallBack(1, error);
        });
        // Besides reporting code 5, the impression handler calls setAdViewPosition with the
        // position given at load, which shows the view there again.
        adView.AdViewWillLogImpression = (delegate ()
        {
            Debug.Log("Banner logged impression.");
            AdManager.instance.FBannerCallBack(5, "Banner ad clicked");
            setAdViewPosition(adPosition);
        });
        adView.AdViewDidClick = (delegate ()
        {
            Debug.Log("Banner clicked.");
            AdManager.instance.FBannerCallBack(4, "Banner ad clicked");
        });

        // Initiate a request to load an ad.
        adView.LoadAd();
    }
    public  bool ShowBanner(AdPosition adPosition)
    {
        // Only a view that exists and that the SDK reports valid is shown. Success marks it as
        // shown, so HideBanner can then dispose it.
        if (adView != null && adView.IsValid())
        {
            adView.Show(adPosition);
            bannerLoad = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool HideBanner()
    {
        // Hiding disposes and drops the view, so showing the banner again needs another
        // LoadBanner. A view that loaded but was never shown is left in place.
        if (adView != null&&bannerLoad)
        {
            adView.Dispose();
            adView = null;
            return true;
        }
        return false;
    }
    public void setAdViewPosition(AdPosition adPosition)
    {
        // Positions other than TOP, BOTTOM and CUSTOM fall through without showing. CUSTOM passes
        // the fixed value 100 to Show.
        switch (adPosition)
        {
            case AdPosition.TOP:
                adView.Show(AdPosition.TOP);
                this.currentAdViewPosition = AdPosition.TOP;
                break;
            case AdPosition.BOTTOM:
                adView.Show(AdPosition.BOTTOM);
                this.currentAdViewPosition = AdPosition.BOTTOM;
                break;
            case AdPosition.CUSTOM:
                adView.Show(100);
                this.currentAdViewPosition = AdPosition.CUSTOM;
                break;
        }
    }

    public void OnDestroyBanner()
    {
        // The field stays set; only the next LoadBanner replaces it.
        if (adView)
        {
            adView.Dispose();
        }

        Debug.Log("AdViewTest was destroyed!");

    }
    public void LoadInterstitial()
    {
            // Creates a fresh ad per request, disposing the previous interstitial object.
            if (interstitialAd != null) interstitialAd.Dispose();
            interstitialAd = new InterstitialAd(InterstitialId);
            interstitialAd.Register(AdManager.instance.gameObject);
            // A load resets didClose so that the activity-destroyed handler can tell a close from
            // an exit without one.
            interstitialAd.InterstitialAdDidLoad = (delegate ()
            {
                Debug.Log("Interstitial ad loaded.");
                isLoaded = true;
                didClose = false;

            AdManager.instance.FCallBack(0, "Interstitial ad loaded");
            });
            interstitialAd.InterstitialAdDidFailWithError = (delegate (string error)
            {
                Debug.Log("Interstitial ad failed to load with error: " + error);

                AdManager.instance.FCallBack(1,error);
            });
            interstitialAd.InterstitialAdWillLogImpression = (delegate ()
            {
                Debug.Log("Interstitial ad logged impression.");
                AdManager.instance.FCallBack(5, "Interstitial ad logged impression");
            });
            interstitialAd.InterstitialAdDidClick = (delegate ()
            {
                Debug.Log("Interstitial ad clicked.");
                AdManager.instance.FCallBack(4, "Interstitial ad clicked");
            });
            // The closed ad is disposed but stays in the field. ShowInterstitial already cleared
            // isLoaded, so it returns false until the next LoadInterstitial.
            interstitialAd.interstitialAdDidClose = (delegate ()
            {
                Debug.Log("Interstitial ad did close.");
                AdManager.instance.FCallBack(3, "interstitialAdDidClose");
                didClose = true;
           
                if (interstitialAd != null) interstitialAd.Dispose();
            });
            interstitialAd.interstitialAdActivityDestroyed = (delegate ()
            {
                if (!didClose)
                {
                    Debug.Log("Interstitial activity destroyed without being closed first.");
                    Debug.Log("Game should resume.");
                }

            });
            interstitialAd.LoadAd();
    }
    public bool ShowInterstitial()
    {
        // A missing ad returns false with no callback. An ad that is not loaded or not valid
        // reports code 1 "not yet" to AdManager.
        if(interstitialAd==null)
        {
            return false;
        }
        if (isLoaded && interstitialAd.IsValid())
        {
            interstitialAd.Show();
            isLoaded = false;
            return true;
        }
        else
        { 
            AdManager.instance.FCallBack(1, "not yet");
            return false;
        }
    }

    /// <summary>
    /// Releases only the interstitial and the rewarded video; the banner has its own
    /// OnDestroyBanner.
    /// </summary>
    public void OnDestroy()
    {
        if (interstitialAd != null) interstitialAd.Dispose();
        Debug.Log("InterstitialAdTest was destroyed!");

        if (rewardedVideoAd != null) rewardedVideoAd.Dispose();
        Debug.Log("RewardedVideoAdTest was destroyed!");

    }


    public void LoadRewardedVideo()
    {
        if (rewardedVideoAd != null) rewardedVideoAd.Dispose();
        rewardedVideoAd = new RewardedVideoAd(VideoId);
        rewardedVideoAd.Register(AdManager.instance.gameObject);
        rewardedVideoAd.RewardedVideoAdDidLoad = (delegate ()
        {
            Debug.Log("RewardedVideo ad loaded.");
            // The load event alone is not enough: the video counts as loaded only if IsValid also
            // holds, otherwise code 1 is reported.
            if (rewardedVideoAd.IsValid())
            {
                isVideoLoaded = true;
                didClose = false;
                Debug.Log("RewardedVideo ad IsValid.");
                AdManager.instance.FVideoCallBack(0, "loaded");
            }
            else
            {
                AdManager.instance.FVideoCallBack(1, "error: not Valid");
            }
        });
        rewardedVideoAd.RewardedVideoAdDidFailWithError = (delegate (string error)
        {
            Debug.Log("RewardedVideo ad failed to load with error: " + error);
            AdManager.instance.FVideoCallBack(1, "error: " + error);
        });
        rewardedVideoAd.RewardedVideoAdWillLogImpression = (delegate ()
        {
            Debug.Log("RewardedVideo ad logged impression.");
            AdManager.instance.FVideoCallBack(5, "RewardedVideo ad logged impression");
        });
        rewardedVideoAd.RewardedVideoAdDidClick = (delegate ()
        {
            Debug.Log("RewardedVideo ad clicked.");
            AdManager.instance.FVideoCallBack(4, "RewardedVideoAdDidClick");
        });
        // Completion is code 2 and closing is code 3, and both reach the game's video callback.
        rewardedVideoAd.rewardedVideoAdComplete = (delegate ()
        {
            AdManager.instance.FVideoCallBack(2, "Complete");
        });
        rewardedVideoAd.RewardedVideoAdDidClose = (delegate ()
        {
            Debug.Log("Rewarded video ad did close.");
            AdManager.instance.FVideoCallBack(3, "RewardedVideoAdDidClose");
            didClose = true;
            if (rewardedVideoAd != null) rewardedVideoAd.Dispose();
        });
        rewardedVideoAd.rewardedVideoAdActivityDestroyed = (delegate ()
        {
            if (!didClose)
            {
                Debug.Log("Rewarded video activity destroyed without being closed first.");
                Debug.Log("Game should resume. User should not get a reward.");
            }
        });
        rewardedVideoAd.LoadAd();
    }

    public bool ShowRewardedVideo()
    {
        if(rewardedVideoAd==null)
        {
            return false;
        }
        Debug.Log("IsValid--"+rewardedVideoAd.IsValid());
        // Same rule as ShowInterstitial: one show per load. Otherwise it reports code 1 and
        // returns false, so AdManager's fallback to Google can run.
        if (isVideoLoaded && rewardedVideoAd.IsValid())
        {
            rewardedVideoAd.Show();
            isVideoLoaded = false;
            return true;
        }
        else
        {
            AdManager.instance.FVideoCallBack(1, "not yet");
            return false;
        }
    }
}
