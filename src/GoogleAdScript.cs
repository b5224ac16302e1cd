/*
 * Wraps Google Mobile Ads banners, interstitials and the shared rewarded video instance for
 * AdManager. The constructor initializes the SDK with the app ID and subscribes the rewarded video
 * handlers. Interstitials and banners are rebuilt on every request, with handlers attached before
 * the load starts. SDK events become AdManager calls with codes 0 loaded, 1 failed or not ready, 2
 * rewarded, 3 closed, 4 opened and 5 started. Banner and interstitial events call AdManager
 * directly, while rewarded video events go through MobVideoCallBack, which defers them to Unity's
 * Update.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class GoogleAdScript
{
    private static string outputMessage = string.Empty;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    public string InterstitialId;
    public string VideoId;
    public string BannerId;
    public delegate void IOnAdLoaded(object sender, EventArgs args);
    public delegate void IOnAdFailedToLoad(object sender, EventArgs args);
    public delegate void IOnAdOpening(object sender, EventArgs args);
    public delegate void IOnAdClosed(object sender, EventArgs args);
    public delegate void IOnAdLeavingApplication(object sender, EventArgs args);
    public delegate void VCallBack(int code, string mg, double count);
    public delegate void ICallBack(int code, string mgs);
    /// <summary>
    /// Set only by HandleAdLoaded and cleared by each RequestBanner. ShowBanner and HideBanner do
    /// nothing while it is false.
    /// </summary>
    private bool IsBannerLoad;
    private IOnAdLoaded iAdLoaded;
    private IOnAdFailedToLoad iAdFailedToLoad;
    private IOnAdOpening iAdOpening;
    private IOnAdClosed iAdClosed;
    private IOnAdLeavingApplication iAdLeavingApplication;



    public GoogleAdScript(string appId)
    {
        MobileAds.SetiOSAppPauseOnBackground(true);
        // Initialize the Google Mobile Ads SDK.加载服务ID
        MobileAds.Initialize(appId);
        // RewardBasedVideoAd.Instance is the SDK's shared object, so every GoogleAdScript built
        // adds its own set of these handlers to the same instance.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;


    }
    /// <summary>
    /// Destroys and clears the interstitial, so ShowInterstitial returns false until
    /// RequestInterstitial runs again.
    /// </summary>
    public void destroyInterstitial()
    {
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = null;
    }
    
    public void RequesVideo()
    {
        RequestRewardBasedVideo();
    }

    void HandleVCallBack(int code, string mg, double count)
    {
    }
    /// <summary>
    /// Every load builds a fresh request carrying the same test devices and extra.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }
	public void RequestInterstitial()
    {
		// The old interstitial is destroyed before a new one takes the field, so only one exists
		// at a time.
		if (this.interstitial != null)
		{
			this.interstitial.Destroy();
			this.interstitial= null;
		}
		this.interstitial = new InterstitialAd(InterstitialId);

		// Handlers are attached before LoadAd so the loaded or failed event cannot be missed.
		this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
		this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
		this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

		this.interstitial.LoadAd(this.CreateAdRequest());
	}

	private void RequestRewardBasedVideo()
    {
		// VideoId must be set before this call. The shared instance loads into itself, and its
		// events reach the handlers added in the constructor.
		this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), VideoId);
	}

	public bool ShowInterstitial()
    {
        if(this.interstitial==null)
        {
            return false;
        }

        // A missing interstitial returns false silently. One not yet loaded reports code 1 to
        // MobCallBack, which AdManager keeps from the game, and returns false so that Facebook is
        // tried.
        if (this.interstitial.IsLoaded())
        {
			this.interstitial.Show();
            return true;
		}
		else
        {
			MonoBehaviour.print("Interstitial is not ready yet");
            AdManager.instance.MobCallBack(1, "not yet");
            return false;
		}
	}

	public bool ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo == null)
        {
            return false;
        }
        // When the video is not loaded, code 1 is queued through MobVideoCallBack for the next
        // Update, so it reaches the base class after this method has already returned false.
        if (this.rewardBasedVideo.IsLoaded())
        {
			this.rewardBasedVideo.Show();
            return true;
		}
		else
        {
            AdManager.instance.MobVideoCallBack(1, "not ready yet");
            MonoBehaviour.print("Reward based video ad is not ready yet");
            return false;
		}
	}

    public void DestroyBanner()
    {
        if (bannerView!=null)
        {
            bannerView.Destroy();
            bannerView = null;
        }

    }
    public void RequestBanner(AdPosition adPosition)
    {
        // The previous banner is destroyed, loaded or still loading, before it is replaced.
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
        // Cleared so that ShowBanner and HideBanner refuse the new view until its load event
        // arrives.
        IsBannerLoad = false;

        // SmartBanner sizes the banner to the screen width. The position is fixed at creation, and
        // AdManager always passes Bottom.
        bannerView = new BannerView(BannerId, AdSize.SmartBanner, adPosition);

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        bannerView.LoadAd(CreateAdRequest());
    
    }

    public bool ShowBanner()
    {
        // Showing needs a completed load. The view is kept after hiding, so Show can be called
        // again without a new request.
        if (IsBannerLoad&& bannerView != null)
        {
            bannerView.Show();
            return true;
        }
        else
        {
            return false;
        }

    }
    public  bool HideBanner()
    {
        // This only hides the banner. Unlike the Facebook wrapper, the view is not destroyed, so
        // ShowBanner works again afterwards.
        if (IsBannerLoad&& bannerView != null)
        {
            bannerView.Hide();
            return true;
        }
        else
        {
            return false;
        }
    }
    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        // Banners in this SDK display as soon as they load, so the view is hidden here and appears
        // only when ShowBanner is called.
        bannerView.Hide();
        MonoBehaviour.print("HandleAdLoaded event received");
        IsBannerLoad = true;
        AdManager.instance.MobBannerCallBack(0, "received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
        AdManager.instance.MobBannerCallBack(1, "FailedToLoad"+ args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
        AdManager.instance.MobBannerCallBack(4, "HandleAdOpened");
    }
    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        AdManager.instance.MobBannerCallBack(3, "HandleAdClosed");
    }

    /// <summary>
    /// Not forwarded to AdManager; the event is only logged.
    /// </summary>
    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }
    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
        AdManager.instance.MobCallBack(0, "received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        AdManager.instance.MobCallBack(1, "FailedToLoad" + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
        AdManager.instance.MobCallBack(4, "HandleInterstitialOpened");
    }

    /// <summary>
    /// The closed interstitial is neither destroyed nor reloaded here; a new one needs another
    /// RequestInterstitial.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
    AdManager.instance.MobCallBack(3, "HandleInterstitialClosed");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        AdManager.instance.MobVideoCallBack(0, "received");
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AdManager.instance.MobVideoCallBack(1, "Failed:"+args.Message);
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        AdManager.instance.MobVideoCallBack(4, "HandleRewardBasedVideoOpened");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        AdManager.instance.MobVideoCallBack(5, "HandleRewardBasedVideoStarted");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
      AdManager.instance.MobVideoCallBack(3, "RewardBasedVideoClosed");
    }

    /// <summary>
    /// Only the reward type goes to AdManager, as the message of code 2; the amount is logged and
    /// not passed on.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        AdManager.instance.MobVideoCallBack(2, type);
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion
}
