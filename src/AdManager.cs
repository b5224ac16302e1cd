/*
 * Connects a base ad manager from the LorneLio library to the Facebook Audience Network and Google
 * Mobile Ads wrappers. InitAd must run first. It publishes the static instance that both wrappers
 * call back into, and it assigns the _Android ID fields to the inherited fields without that
 * suffix. The base class's overridden Load and Show hooks are routed to one wrapper or the other.
 * Wrapper events come back through the public callbacks as a code and a message. Each callback
 * first updates the base class, then passes every code except 1 to the game callback registered
 * for that ad kind.
 */
using UnityEngine;


public class AdManager : LorneLio.IAdManager
{
	public static AdManager instance = null;
    private GoogleAdScript googleAd;
    private FaceBookAdScript facebookAd;

    public delegate void BannerAdsCallBack(int code, string mgs);
    public delegate void InterstitialAdsCallBack(int code, string mgs);
    public delegate void VideoAdsCallBack(int code, string mgs);
    /// <summary>
    /// There is one game-side callback per ad kind. A later Click...Ads call replaces the earlier
    /// one, and null means the game is not notified.
    /// </summary>
    BannerAdsCallBack bannerAdsCallBack;
    VideoAdsCallBack videoAdsCallBack;
    InterstitialAdsCallBack interstitialAdsCallBack;
    public override void InitAd()
    {
        // This is set before the wrappers are built because the GoogleAdScript constructor
        // subscribes rewarded-video handlers that call AdManager.instance. Every Facebook load
        // also registers with instance.gameObject.
        instance = this;
        facebookAd = new FaceBookAdScript();
        TimeOut = TotalTime;
        AudienceNetwork.AdSettings.AddTestDevice("");
        googleAd = new GoogleAdScript(googleAppId_Android);
        fbInterstitials = fbInterstitials_Android;
        mobInterstitials = mobInterstitials_Android;
        fbVideos = fbVideos_Android;
        mobVideos = mobVideos_Android;
        mobBanners = mobBanner_Android;
        fbBanners = fbBanner_Android;
    }
    protected override bool IsShowInterstitial()
    {
        // Google is tried first, and Facebook's ShowInterstitial runs only when Google's returns
        // false. A wrapper that is not ready reports code 1 through its callback, which reaches
        // the base class but not the game.
        return googleAd.ShowInterstitial() || facebookAd.ShowInterstitial();
    }
    protected override bool IsShowVideo()
    {
        // This is the reverse of the interstitial order: Facebook goes first and Google is only
        // the fallback.
        return facebookAd.ShowRewardedVideo() || googleAd.ShowRewardBasedVideo();
    }
    protected override void LoadFBInterstitia(string id)
    {
        facebookAd.InterstitialId = id;
        facebookAd.LoadInterstitial();
        Debug.Log("load--" + id);
    }
    protected override void LoadFBVideo(string id)
    {
        facebookAd.VideoId = id;
        facebookAd.LoadRewardedVideo();
    }
    public void FBannerCallBack(int code, string mgs)
    {
        base.FBBannerCall(code, mgs);
        // Facebook banner codes seen here are 0 loaded, 1 failed, 4 clicked and 5 impression;
        // failures stay with the base class.
        if (code != 1)
        {
            Debug.Log(mgs);
            if (bannerAdsCallBack != null)
            {
                bannerAdsCallBack.Invoke(code, mgs);
            }
        }
    }


    protected override void LoadMobInterstitia(string id)
    {
        googleAd.InterstitialId = id;
        googleAd.RequestInterstitial();
    }
    protected override void LoadMobVideo(string id)
    {
        googleAd.VideoId = id;
        googleAd.RequesVideo();
    }
    public void FCallBack(int code, string mgs)
    {
        base.FInterstitiaCall(code, mgs);
        if (code != 1)
        {

            if (interstitialAdsCallBack != null)
            {
                interstitialAdsCallBack.Invoke(code, mgs);
            }
        }
    }

    public void FVideoCallBack(int code, string mgs)
    {
        base.FVideoCall(code, mgs);
        if (code != 1)
        {
            if (videoAdsCallBack != null)
            {
                videoAdsCallBack.Invoke(code, mgs);
            }
        }
    }

    public void MobCallBack(int code, string mgs)
    {
        base.MobInterstitiaCall(code, mgs);
        if (code != 1)
        {
            if (interstitialAdsCallBack != null)
            {
                interstitialAdsCallBack.Invoke(code, mgs);
            }
        }
    }

    public void MobVideoCallBack(int code, string mgs)
    {
        // Google video events can arrive off the Unity main thread, so the base class update is
        // queued onto the next Update; the game callback runs in the same action, after the base
        // has seen the event.
        UnityThread.executeInUpdate(() =>
        {
            base.MobVideoCall(code, mgs);
            if (code != 1)
            {
                if (videoAdsCallBack != null)
                {
                    videoAdsCallBack.Invoke(code, mgs);
                }
            }
        });
    }


    /// <summary>
    /// Whatever code the base class hands over, the game's interstitial callback receives 1 here,
    /// the only path by which a 1 reaches it.
    /// </summary>
    protected override void LoadInterstitialFailed(int code, string mgs)
    {
        if (interstitialAdsCallBack != null)
        {
            interstitialAdsCallBack.Invoke(1, mgs);
        }
    }

    public bool ShowInterstitialIsLoad()
    {
        // The inherited loaded flag is cleared whether or not a show succeeds.
        interstitialsLoad = false;
        bool isShown = googleAd.ShowInterstitial() || facebookAd.ShowInterstitial();
        Debug.Log("ShowInterstitialIsLoad--" + isShown);

        return isShown;
    }

    public void ShowBannerIsLoad()
    {
        // Because of short-circuiting, the Facebook banner is shown only when the Google one is
        // not loaded.
        bool isShown= googleAd.ShowBanner()||facebookAd.ShowBanner(FaceBookBannerPosition());
        bannerLoad = false;
        Debug.Log("banner is show:" + isShown);
    }
    public void HideBanner()
    {
        // Both hides run, with no short-circuit. The Facebook one disposes its banner, which then
        // needs a new load, while the Google one only hides its banner.
        bool fbHidden = facebookAd.HideBanner();
        bool mobHidden = googleAd.HideBanner();
        Debug.Log("fb banner is hide:" + fbHidden);
        Debug.Log("mob banner is hide:" + mobHidden);
    }
    protected override void ShowInterstitial(int type, string mgs)
    {
        // Type 1 selects Facebook and type 2 Google. Any other type does nothing, and the
        // wrapper's boolean result is dropped.
        if (type == 1)
        {
            facebookAd.ShowInterstitial();
        }
        else if (type == 2)
        {
            googleAd.ShowInterstitial();
        }
    }

    protected override void ShowVideo(int type, string mgs)
    {
        if (type == 1)
        {
            facebookAd.ShowRewardedVideo();
        }
        else if (type == 2)
        {
            googleAd.ShowRewardBasedVideo();
        }
    }

    /// <summary>
    /// As with interstitials, the video callback receives 1 here whatever the code.
    /// </summary>
    protected override void LoadVideoFaied(int code, string mgs)
    {
        if (videoAdsCallBack != null)
        {
            videoAdsCallBack.Invoke(1, mgs);
        }
    }




    public GoogleMobileAds.Api.AdPosition AdMobBannerPosition()
    {

        return GoogleMobileAds.Api.AdPosition.Bottom;
    }
    /// <summary>
    /// This position is used both when loading and when showing the Facebook banner, so changing it
    /// moves the banner in both cases.
    /// </summary>
    public AudienceNetwork.AdPosition FaceBookBannerPosition()
    {


        return AudienceNetwork.AdPosition.BOTTOM;
    }

    /// <summary>
    /// Registers the game's banner callback, replacing any earlier one.
    /// </summary>
    public void ClickBannerAds(BannerAdsCallBack callback)
    {
        bannerAdsCallBack = callback;
    }
    public void ClickVideoAds(VideoAdsCallBack incallback)
    {
        videoAdsCallBack = incallback;
    }
    public void ClickInterstitialAds(InterstitialAdsCallBack callback)
    {
        interstitialAdsCallBack = callback;
    }

    public void MobBannerCallBack(int code, string mgs)
    {
        base.MobBannerCall(code, mgs);
        if (code != 1)
        {
            Debug.Log(mgs);
            if (bannerAdsCallBack != null)
            {
                bannerAdsCallBack.Invoke(code, mgs);
            }
        }
    }

    /// <summary>
    /// Unlike the interstitial and video cases, the base class's code is passed through unchanged.
    /// </summary>
    protected override void LoadBannerFailed(int code, string mgs)
    {
        Debug.Log("MobBanne load failed");
        if (bannerAdsCallBack != null)
        {
            bannerAdsCallBack.Invoke(code, mgs);
        }
    }


    protected override void LoadFBBanner(string id)
    {
        facebookAd.BannerId = id;
        facebookAd.LoadBanner(FaceBookBannerPosition());
    }

    protected override void LoadMobBanner(string id)
    {
        googleAd.BannerId = id;
        googleAd.RequestBanner(AdMobBannerPosition());
    }

    /// <summary>
    /// A timeout reaches the video callback as code 1 with the message Time out, and only when a
    /// video callback is registered.
    /// </summary>
    protected override void LoadTimeOut()
    {
        if (videoAdsCallBack != null)
        {
            videoAdsCallBack.Invoke(1, "Time out");
            Debug.Log("videoAdsCallBack--Time out");
        }
    }

    void OnDestroy()
    {
        // The Facebook interstitial and rewarded video go with the manager.
        if (facebookAd != null) facebookAd.OnDestroy();
    }
}
