/*
 * Decides when rewarded, interstitial and banner ads are shown through AdManager, and applies
 * their results to the open forms. Awake reads the ad settings from a JSON resource, and Update
 * advances a timer that acts as the interstitial cooldown. When an ad is not ready, a method
 * pushes LoadingForm as a popup, requests a load and sets a flag. The later success callback then
 * pops LoadingForm and shows the ad, while a load failure only pops LoadingForm. Each callback
 * hands its work to UnityThread.executeInUpdate before touching forms or counters.
 */
using System;

using UnityEngine;

public class GameAdsMgr : MonoBehaviour
{
	/// <summary>
	/// Filled by JsonUtility, so field names must match the JSON keys; a key that is absent leaves
	/// its field at zero.
	/// </summary>
	[Serializable]
	public class cAdsSetting
	{
		/*
				看完这么多广告连续次数
		*/
		public int completeCountLimit;//完成游戏叠加上次播放插页广告完成的次数

		public float playLastTimeCD;//上依次广告播放完后经过多少时间可以再次播放
	}
	private cAdsSetting mAdsSetting;
	/* 
	 调用reward广告的类的确别
	*/
	public enum eVideoAdsType
	{
		eVAT_DOUBLE = 0,//双倍
		eVAT_HELP = 1//帮助
	}
    //获取json

    public cAdsSetting ReadAdsSettingJson(string path)
    {
        TextAsset jsonText = Resources.Load(path) as TextAsset;
        return JsonUtility.FromJson<cAdsSetting>(jsonText.text);
    }
	static GameAdsMgr mInstance;
	public static GameAdsMgr Instance{
		get{
			return mInstance;
		}
	}
	protected void Awake()
	{
		mInstance = this;
        mAdsSetting = ReadAdsSettingJson("dataSetting/adsSetting");
		
	}

	private uint completeCount;//完成游戏次数
	private float playLastTime;

	private static AdManager.BannerAdsCallBack ha;


    
    // Update is called once per frame
    protected void Update()
    {
		// The timer is capped at twice the cooldown so it stays bounded; any value at or above the
		// cooldown already passes the check in PlayInterstitialAds. E.g. a cooldown of 30 stops
		// the timer at 60.
		playLastTime += Time.deltaTime;
		if(playLastTime > mAdsSetting.playLastTimeCD * 2)
		{
			playLastTime = mAdsSetting.playLastTimeCD * 2;
		}
    }

    /// <summary>
    /// True only while a load started here is pending with LoadingForm shown; the callback uses it
    /// to show the ad once loaded instead of ignoring the event.
    /// </summary>
    bool bNeedShowVideoAds = false;
	public void PlayVideoAds(eVideoAdsType inType)
	{
		AdManager.VideoAdsCallBack videoAdsCall = new AdManager.VideoAdsCallBack((int code, string mgs) => {
			UnityThread.executeInUpdate (()=>{
				Debuger.Log("#=====GameAdsMgr=PlayVideoAds=videoAdsCall=code=" + code + "==mgs=" + mgs);
				// Code 0 shows a pending ad, code 1 closes the loading popup, and code 2 grants
				// the reward and reloads the cache.
				if (code == 0) 
				{
					if(bNeedShowVideoAds){
						GaldeLio.FormMgr.Instance.PopForm("LoadingForm");
						AdManager.instance.ShowRewardBasedVideo();
						bNeedShowVideoAds = false;
					}
				} 
				else if(code == 1)
				{
					//加载广告失败
					if(bNeedShowVideoAds){
						
						GaldeLio.FormMgr.Instance.PopForm ("LoadingForm");
					}
				}
				else if(code == 2)
				{
					if (inType == eVideoAdsType.eVAT_DOUBLE) {
						// The reward goes only to the top form, and only if it is the expected
						// form type and shown; otherwise the reward is dropped.
						MissionSucForm msForm = GaldeLio.FormMgr.Instance.GetTopForm() as MissionSucForm;
						if ( msForm!= null && msForm.IsShow()) {
							msForm.DoDoubleReward ();
						}

					} else if (inType == eVideoAdsType.eVAT_HELP) {
						GameForm gameForm = GaldeLio.FormMgr.Instance.GetTopForm() as GameForm;
						if ( gameForm!= null && gameForm.IsShow()) {
							gameForm.DoHelpLine ();
						}
					}
					// Starts loading the next rewarded video right after a reward, so a later
					// request can find one ready.
					AdManager.instance.LoadRewardBasedVideoCache();
				}
            });
        });
        Debuger.Log("#=====GameAdsMgr=ClickVideoAds=inType=" + inType);
		AdManager.instance.ClickVideoAds(videoAdsCall);
		// Shows at once when an ad is cached; otherwise the popup and the flag make the callback
		// show it after the load.
		if(AdManager.instance.IsRewardBasedVideoLoad())
		{
			//播放视频啦~
			AdManager.instance.ShowRewardBasedVideo();
			bNeedShowVideoAds = false;
		}
		else{
			
			GaldeLio.FormMgr.Instance.pushPopForm ("LoadingForm");
			AdManager.instance.LoadRewardBasedVideoCache();
			bNeedShowVideoAds = true;
		}
	}

	bool bNeedShowInterstitialAds = false;
	public void PlayInterstitialAds()
	{
		// Counted on every call, before the check, and reset only when an interstitial is actually
		// shown.
		completeCount ++;
		uint limitCount = 0;
		// The count threshold is 5 once the achieved mission id exceeds 50, and 8 otherwise.
		if (GameDataMgr.Instance.mAchieveMissionID > 50) {
			limitCount = 5;
		} else {
			limitCount = 8;
		}
		// Either condition plays the ad. E.g. with mission id 60 the limit is 5: calls 1 to 4 are
		// skipped unless the timer has reached the cooldown, and call 5 gives 5 % 5 == 0 and
		// plays.
		if ((completeCount != 0 && (completeCount % limitCount) == 0 ) || playLastTime >= mAdsSetting.playLastTimeCD) 
		{
			AdManager.InterstitialAdsCallBack interstitialAdsCallBack = new AdManager.InterstitialAdsCallBack((int code, string mgs) => {
				UnityThread.executeInUpdate(()=>{
					Debuger.Log("#=====GameAdsMgr=PlayInterstitialAds=interstitialAdsCallBack=code=" + code + "==mgs=" + mgs);
					if(code == 0)
					{
						if(bNeedShowInterstitialAds){
							GaldeLio.FormMgr.Instance.PopForm("LoadingForm");
							completeCount = 0;
							playLastTime = 0;
							AdManager.instance.ShowInterstitialIsLoad();
							bNeedShowInterstitialAds = false;
						}
					}
					else if(code == 1)
					{
						//加载广告失败
						if (bNeedShowInterstitialAds) {
							
							GaldeLio.FormMgr.Instance.PopForm ("LoadingForm");
						}
					}
				});
			});

			Debuger.Log("#=====GameAdsMgr=PlayInterstitialAds=");
			AdManager.instance.ClickInterstitialAds(interstitialAdsCallBack);
			if(AdManager.instance.IsInterstitialLoad()){
				completeCount = 0;
				playLastTime = 0;
				AdManager.instance.ShowInterstitialIsLoad();
				bNeedShowInterstitialAds = false;
			}else{
				
				GaldeLio.FormMgr.Instance.pushPopForm ("LoadingForm");
				AdManager.instance.LoadInterstitialCache();
				bNeedShowInterstitialAds = true;
			}
		}
    }

	public void PlayBannerAds()
	{
		// Banners use no loading popup or flag; a code 0 result always shows the banner.
		AdManager.BannerAdsCallBack bannerAdsCallBack = new AdManager.BannerAdsCallBack((int code, string mgs) => {
			UnityThread.executeInUpdate(()=>{
				Debuger.Log("#=====GameAdsMgr=PlayBannerAds=bannerAdsCallBack=code=" + code + "==mgs=" + mgs);
				if(code == 0)
				{
					AdManager.instance.ShowBannerIsLoad();
				}
			});
		});


		Debuger.Log("#=====GameAdsMgr=PlayBannerAds=");
		AdManager.instance.ClickBannerAds(bannerAdsCallBack);
		AdManager.instance.LoadBanner();
	}
}
