/*
 * Rotates through lists of ad-unit ids from two networks, the "fb" and "mob" lists, to load
 * banners, interstitials and rewarded videos, moving from one id to the next until one loads or
 * all have failed. Public entry points reset a counter for that ad kind and load the first id.
 * Subclasses do the real loading and report back through the protected ...Call methods, where code
 * 0 means success and code 1 means failure; those methods either advance the rotation or record
 * success. Interstitials and videos can be prefetched into a cache flag or loaded to show at once,
 * and that choice is captured in a delegate when the chain starts. A request to show a video also
 * starts a one-second count-down that ends in LoadTimeOut unless a callback stops it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorneLio
{
    /// <summary>
    /// Subclasses supply the platform calls: the Load... hooks must eventually call the matching
    /// ...Call method, or the rotation stalls.
    /// </summary>
    public abstract class IAdManager : MonoBehaviour
    {

        protected bool isDebug = false;
        /// <summary>
        /// Seconds loaded into TotalTime by each video show request.
        /// </summary>
        protected int TimeOut = 60;
        /// <summary>
        /// Seconds left on the current count-down. A video that succeeds while this is zero or
        /// below is cached instead of shown.
        /// </summary>
        public int TotalTime = 60;

        public List<string> fbInterstitials_Android = new List<string>();
        public List<string> mobInterstitials_Android = new List<string>();
        public List<string> fbInterstitials_iOS = new List<string>();
        public List<string> mobInterstitials_iOS = new List<string>();
        public List<string> fbVideos_Android = new List<string>();
        public List<string> mobVideos_Android = new List<string>();
        public List<string> fbVideos_iOS = new List<string>();
        public List<string> mobVideos_iOS = new List<string>();
        public List<string> fbBanner_Android = new List<string>();
        public List<string> mobBanner_Android = new List<string>();

        public List<string> fbBanner_iOS = new List<string>();
        public List<string> mobBanner_iOS = new List<string>();
        /// <summary>
        /// Working lists read by the rotation; the per-platform public lists above are not read in
        /// this class. If both lists of one kind are empty, the matching load call does nothing and
        /// no callback follows.
        /// </summary>
        protected List<string> fbInterstitials = new List<string>();
        protected List<string> mobInterstitials = new List<string>();
        protected List<string> fbVideos = new List<string>();
        protected List<string> mobVideos = new List<string>();
        protected List<string> fbBanners = new List<string>();
        protected List<string> mobBanners = new List<string>();
        /// <summary>
        /// Number of ids of each list already tried in the current chain. After the increment the
        /// id in use sits at index count-1, and count equal to the list size means that list is
        /// exhausted.
        /// </summary>
        protected int fbIntersCount = 0;
        protected int mobIntersCount = 0;
        protected int fbVideoCount = 0;
        protected int mobVideoCount = 0;
        protected int fbBannerCount = 0;
        protected int mobBannerCount = 0;


        public string googleAppId_ios;
        public string googleAppId_Android;

        /// <summary>
        /// Set only by a success callback (interstitial, banner) or a cache-mode callback
        /// (interstitial, video), and cleared when a cached ad is consumed or a new banner chain
        /// starts.
        /// </summary>
        protected bool interstitialsLoad = false;
        protected bool videoLoad = false;

        protected bool bannerLoad = false;
        /// <summary>
        /// The type argument is 1 when an fb id loaded and 2 when a mob id loaded.
        /// </summary>
        protected delegate void ShowInterstitialCall(int type, string mgs);
        /// <summary>
        /// Replaced at each chain start, so a success callback follows the show-or-cache choice of
        /// the latest request.
        /// </summary>
        private ShowInterstitialCall isShowCall;
        protected delegate void ShowVideoCall(int type, string mgs);
        private ShowVideoCall isShowVideoCall;

        //Each project implements only its own
        public abstract void InitAd();
        //Each project implements only its own
        protected abstract bool IsShowInterstitial();
        //Each project implements only its own
        protected abstract bool IsShowVideo();
        //Each project implements only its own
        protected abstract void ShowInterstitial(int type, string mgs);
        //Each project implements only its own
        protected abstract void LoadInterstitialFailed(int code, string mgs);
        //Each project implements only its own
        protected abstract void LoadBannerFailed(int code, string mgs);
        //Each project implements only its own
        protected abstract void ShowVideo(int type, string mgs);
        //Each project implements only its own
        protected abstract void LoadVideoFaied(int code, string mgs);
        protected abstract void LoadFBBanner(string id);
        protected abstract void LoadMobBanner(string id);
        protected abstract void LoadFBInterstitia(string id);
        protected abstract void LoadMobInterstitia(string id);
        protected abstract void LoadFBVideo(string id);
        protected abstract void LoadMobVideo(string id);
        protected abstract void LoadTimeOut();

        #region Common functions

        /// <summary>
        /// Unity calls Start once on an enabled component before its first frame, so InitAd runs
        /// then.
        /// </summary>
        public void Start()
        {
            InitAd();
        }

        /// <summary>
        /// Clearing the flag and both counters makes every call start a fresh chain at the first
        /// id. Banners try the mob list first.
        /// </summary>
        public void LoadBanner()
        {

            bannerLoad = false;
            fbBannerCount = 0;
            mobBannerCount = 0;
            if (mobBanners.Count > 0)
            {
                ShowMobBanner();
            }
            else if (fbBanners.Count > 0)
            {
                ShowFbBanner();
            }
        }

        public bool IsBanneLoad()
        {
            return bannerLoad;
        }

        /// <summary>
        /// Increments before indexing, so the first call loads index 0. Once past the end it
        /// returns without loading.
        /// </summary>
        private void ShowFbBanner()
        {
            fbBannerCount++;

            if (fbBannerCount > fbBanners.Count)
            {
                return;
            }
            else
                LoadFBBanner(fbBanners[fbBannerCount - 1]);
        }

        private void ShowMobBanner()
        {
            mobBannerCount++;
            if (mobBannerCount > mobBanners.Count)
            {
                return;
            }
            else
                LoadMobBanner(mobBanners[mobBannerCount - 1]);
        }



        /// <summary>
        /// Example with mob=[X,Y] and fb=[A]: X fails and Y is tried; Y fails, so A is tried; A
        /// fails in FBBannerCall with fb at 1 of 1 and mob at 2 of 2, so LoadBannerFailed runs.
        /// Codes other than 0 and 1 change nothing.
        /// </summary>
        protected void MobBannerCall(int code, string mgs)
        {
            Debug.Log(code + ":" + mgs);

            if (code == 1)
            {
                if (mobBanners.Count > mobBannerCount)
                {
                    ShowMobBanner();
                    return;
                }
                else
                {
                    if (fbBannerCount < fbBanners.Count)
                    {
                        ShowFbBanner();
                        return;
                    }
                    else
                    {
                        LoadBannerFailed(code, mgs);
                    }
                }

            }
            else if (code == 0)
            {
                bannerLoad = true;
            }

        }

        /// <summary>
        /// Mirror of MobBannerCall: the remaining fb ids are used up before going back to mob ids.
        /// </summary>
        protected void FBBannerCall(int code, string mgs)
        {
            Debug.Log(code + ":" + mgs);

            if (code == 1)
            {
                if (fbBanners.Count > fbBannerCount)
                {
                    ShowFbBanner();
                    return;
                }
                else
                {
                    if (mobBannerCount < mobBanners.Count)
                    {
                        ShowMobBanner();
                        return;
                    }
                    else
                    {
                        LoadBannerFailed(code, mgs);
                    }

                }
            }
            else if (code == 0)
            {
                bannerLoad = true;
            }
        }

        /// <summary>
        /// Prefetch only; a cached interstitial already present is kept instead of loading another.
        /// </summary>
        public void LoadInterstitialCache()
        {
            if (!interstitialsLoad)
                ShowInterstitial(false);
        }

        public void ShowInterstitial()
        {
            // Uses the cached ad when the subclass accepts showing it. If the subclass refuses, a
            // new chain loads and shows an ad, while the cache flag stays set.
            if (ShowInterstitialCache())
            {
                Debug.Log("Load cache interstitial");
                // Cleared so the next prefetch loads a fresh interstitial.
                interstitialsLoad = false;
            }
            else
            {
                ShowInterstitial(true);
            }
        }

        public bool IsInterstitialLoad()
        {
            return interstitialsLoad;
        }

        protected bool ShowInterstitialCache()
        {
            if (interstitialsLoad)
            {
                return IsShowInterstitial();
            }

            return false;
        }

        /// <summary>
        /// The isShow flag is captured in the delegate, so the success callback later either shows
        /// the ad or only marks it cached.
        /// </summary>
        protected void ShowInterstitial(bool isShow)
        {
            fbIntersCount = 0;
            mobIntersCount = 0;
            isShowCall = (int type, string mgs) =>
            {
                Debug.Log("showcallback");
                if (isShow)
                {
                    ShowInterstitial(type, mgs);
                }
                else
                {
                    interstitialsLoad = true;
                }
            };
            // Interstitials and videos try the fb list first, unlike banners.
            if (fbInterstitials.Count > 0)
            {
                ShowFBInterstitial();
            }
            else if (mobInterstitials.Count > 0)
            {
                ShowMobInterstitial();
            }
        }

        private void ShowFBInterstitial()
        {
            fbIntersCount++;

            if (fbIntersCount > fbInterstitials.Count)
            {
                return;
            }
            else
                LoadFBInterstitia(fbInterstitials[fbIntersCount - 1]);
        }

        private void ShowMobInterstitial()
        {
            mobIntersCount++;
            if (mobIntersCount > mobInterstitials.Count)
            {
                return;
            }
            else
                LoadMobInterstitia(mobInterstitials[mobIntersCount - 1]);
        }



        /// <summary>
        /// Same cache-or-load logic as ShowInterstitial, but a fresh load also starts the
        /// count-down.
        /// </summary>
        public void ShowRewardBasedVideo()
        {
            if (ShowRewardBasedVideoCache())
            {
                Debug.Log("Load cache video");
                videoLoad = false;
            }
            else
            {
                ShowRewardBasedVideo(true);
            }
        }

        public void LoadRewardBasedVideoCache()
        {
            // Prefetch does not reset TotalTime or start a count-down.
            if (!videoLoad)
                ShowRewardBasedVideo(false);
        }

        public bool IsRewardBasedVideoLoad()
        {
            return videoLoad;
        }

        protected bool ShowRewardBasedVideoCache()
        {
            if (videoLoad)
            {
                return IsShowVideo();
            }

            return false;
        }

        protected void ShowRewardBasedVideo(bool isShow)
        {
            fbVideoCount = 0;
            mobVideoCount = 0;
            isShowVideoCall = (int type, string mgs) =>
            {
                if (isShow)
                {
                    // A success that arrives after the count-down reached zero is kept as cached
                    // rather than shown late.
                    if (TotalTime > 0)
                    {
                        ShowVideo(type, mgs);
                    }
                    else
                    {
                        videoLoad = true;
                    }

                }
                else
                {
                    videoLoad = true;
                }
            };
            if (fbVideos.Count > 0)
            {
                ShowFBVideo();
            }
            else if (mobVideos.Count > 0)
            {
                ShowMobVideo();
            }

            // Prefetch chains skip this, so their callbacks stop no count-down of their own but do
            // stop one left by a pending show request.
            if (isShow)
            {
                TotalTime = TimeOut;
                // The coroutine is started by name so that StopCoroutine("CountDown") in the
                // callbacks can find and stop it; a count-down left by an earlier request stops
                // first, so only one runs.
                StopCoroutine("CountDown");
                StartCoroutine("CountDown");
            }
        }

        private void ShowFBVideo()
        {
            fbVideoCount++;

            if (fbVideoCount > fbVideos.Count)
            {
                return;
            }
            else
                LoadFBVideo(fbVideos[fbVideoCount - 1]);
        }

        private void ShowMobVideo()
        {
            mobVideoCount++;
            if (mobVideoCount > mobVideos.Count)
            {
                return;
            }
            else
                LoadMobVideo(mobVideos[mobVideoCount - 1]);
        }



        /// <summary>
        /// Example with fb=[A,B] and mob=[X]: A fails, so X is tried; X fails in MobInterstitiaCall
        /// with fb at 1 of 2, so B is tried; B fails here with mob at 1 of 1 and fb at 2 of 2, so
        /// LoadInterstitialFailed runs. The networks alternate while both still have ids.
        /// </summary>
        protected void FInterstitiaCall(int code, string mgs)
        {
            if (code == 1)
            {
                if (mobInterstitials.Count > mobIntersCount)
                {
                    ShowMobInterstitial();
                    return;
                }
                else
                {
                    if (fbIntersCount < fbInterstitials.Count)
                    {
                        ShowFBInterstitial();
                        return;
                    }
                    else
                    {
                        LoadInterstitialFailed(code, mgs);

                    }
                }
            }
            else if (code == 0)
            {
                isShowCall(1, mgs);
            }
        }

        /// <summary>
        /// Mirror of FInterstitiaCall: after a mob failure the next fb id is tried first.
        /// </summary>
        protected void MobInterstitiaCall(int code, string mgs)
        {
            Debug.Log(code + ":" + mgs);

            if (code == 1)
            {
                if (fbInterstitials.Count > fbIntersCount)
                {
                    ShowFBInterstitial();
                    return;
                }
                else
                {
                    if (mobIntersCount < mobInterstitials.Count)
                    {
                        ShowMobInterstitial();
                        return;
                    }
                    else
                    {
                        LoadInterstitialFailed(code, mgs);
                    }
                }
            }
            else if (code == 0)
            {
                isShowCall(2, mgs);
            }
        }

        /// <summary>
        /// The count-down is stopped before the delegate runs, so TotalTime stays at the value the
        /// delegate checks and LoadTimeOut cannot fire after success or final failure.
        /// </summary>
        protected void FVideoCall(int code, string mgs)
        {
            if (code == 1)
            {
                if (mobVideos.Count > mobVideoCount)
                {
                    ShowMobVideo();
                    return;
                }

                else
                {
                    if (fbVideoCount < fbVideos.Count)
                    {
                        ShowFBVideo();
                        return;
                    }
                    else
                    {
                        StopCoroutine("CountDown");
                        LoadVideoFaied(code, mgs);
                    }

                }
            }
            else if (code == 0)
            {
                StopCoroutine("CountDown");
                isShowVideoCall(1, mgs);
            }
        }

        /// <summary>
        /// Success is checked first here, but the fallback order mirrors FVideoCall: a mob failure
        /// moves to the next fb id when one remains.
        /// </summary>
        protected void MobVideoCall(int code, string mgs)
        {

            if (code == 0)
            {
                StopCoroutine("CountDown");
                isShowVideoCall(2, mgs);
            }
            else if (code == 1)
            {
                if (fbVideos.Count > fbVideoCount)
                {
                    ShowFBVideo();
                    return;
                }

                else
                {
                    if (mobVideoCount < mobVideos.Count)
                    {
                        ShowMobVideo();
                        return;
                    }
                    else
                    {
                        StopCoroutine("CountDown");
                        LoadVideoFaied(code, mgs);
                    }

                }
            }
        }


        /// <summary>
        /// The loop runs while TotalTime is zero or more. With TimeOut 60 it waits 61 seconds,
        /// taking TotalTime from 60 to -1 before timing out.
        /// </summary>
        IEnumerator CountDown()
        {

            while (TotalTime >= 0)
            {
                yield return new WaitForSeconds(1);
                TotalTime--;
                Debug.Log("Time !--" + TotalTime);
            }

            // Reached only if no success or final-failure callback stopped the coroutine. The load
            // chain itself keeps going, so a later success is cached.
            LoadTimeOut();
            Debug.Log("Time Out!");
        }

        #endregion
    }
}
