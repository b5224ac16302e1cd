/*
 * Drives AdManager one frame at a time and collects every code its three click callbacks report,
 * so the mediation tests can assert both when each code arrives and in what order. Manager builds
 * each manager on its own GameObject, fills the Android unit lists before its first frame, and
 * then registers the callbacks. The later tests start the whole game instead and count log lines.
 * xUnit builds a new AdTests instance for each test, so codes starts empty every time.
 */
using System.Collections.Generic;
using EvroNex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The mediation rules of IAdManager through AdManager and the two ad stand-ins, with ad unit
    // lists of the test's own; then the ad jobs played with the host.
    public class AdTests : GameHarness
    {
        /// <summary>
        /// Every code passed to the interstitial, video and banner callbacks, in arrival order; the
        /// message argument is dropped.
        /// </summary>
        readonly List<int> codes = new List<int>();

        /// <summary>
        /// Each step is one engine frame, and the failover tests count units tried per frame, so
        /// the step count is the unit count.
        /// </summary>
        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame();
        }

        // An AdManager on its own, started with these Android lists.
        AdManager Manager(string[] fb, string[] mob, bool videos = false, int timeOut = 60)
        {
            GameObject go = new GameObject("Ads");
            go.AddComponent<UnityThread>();
            AdManager ads = go.AddComponent<AdManager>();
            // TotalTime is the show count-down in seconds; AShowRequestWithNoAnswerTimesOut traces
            // 2 into frames.
            ads.TotalTime = timeOut;
            (videos ? ads.fbVideos_Android : ads.fbInterstitials_Android).AddRange(fb);
            (videos ? ads.mobVideos_Android : ads.mobInterstitials_Android).AddRange(mob);
            // Banners take both lists whatever videos says, so every manager built here has banner
            // units.
            ads.fbBanner_Android.AddRange(fb);
            ads.mobBanner_Android.AddRange(mob);
            // One frame passes before any callback or request, so the component has started before
            // the test asks it for anything.
            Engine.Frame();
            ads.ClickInterstitialAds((code, mgs) => codes.Add(code));
            ads.ClickVideoAds((code, mgs) => codes.Add(code));
            ads.ClickBannerAds((code, mgs) => codes.Add(code));
            return ads;
        }

        [Fact]
        public void FailoverAlternatesTheNetworksUntilAUnitFills()
        {
            // Interstitials start with Facebook and alternate, so the four units are tried in the
            // order fb 1, mob 1, fb 2, mob 2.
            AdManager ads = Manager(new[] { "", "" }, new[] { "", "mob-unit" });
            ads.ShowInterstitial();
            // fb 1, mob 1 and fb 2 fail a frame each; mob 2 fills on the fourth and is shown.
            Frames(3);
            Assert.Empty(codes);
            // The fill reports 0 on the fourth frame, before anything is shown.
            Frames(1);
            Assert.Equal(new[] { 0 }, codes);
            // Showing takes one more frame and adds 4 and then 3 after the load's 0.
            Frames(1);
            Assert.Equal(new[] { 0, 4, 3 }, codes);
        }

        [Fact]
        public void FailureIsReportedOnceEveryUnitOfBothListsWasTried()
        {
            // Three units in all, two Facebook and one Google, so failure cannot come before the
            // third frame.
            AdManager ads = Manager(new[] { "", "" }, new[] { "" });
            ads.ShowInterstitial();
            Frames(2);
            Assert.Empty(codes);
            // Code 1 comes only once the single Google unit has failed as well.
            Frames(1);
            Assert.Equal(new[] { 1 }, codes);
            // Five more frames bring no retry and no second report, and nothing is left loaded.
            Frames(5);
            Assert.Equal(new[] { 1 }, codes);
            Assert.False(ads.IsInterstitialLoad());
        }

        [Fact]
        public void BannersTryGoogleFirstThenFacebook()
        {
            // Google goes first here: its two units fail over two frames, and Facebook's unit
            // fills on the third.
            AdManager ads = Manager(new[] { "fb-unit" }, new[] { "", "" });
            ads.LoadBanner();
            Frames(2);
            Assert.False(ads.IsBanneLoad());
            Frames(1);
            Assert.True(ads.IsBanneLoad());
            // Loading a banner reports only the load's 0.
            Assert.Equal(new[] { 0 }, codes);

            // Asked again while Google's banner still loads, the first request is dropped.
            AdManager google = Manager(new string[0], new[] { "mob-unit" });
            // Both managers write to the same codes list, so it is cleared before the second one
            // runs.
            codes.Clear();
            google.LoadBanner();
            google.LoadBanner();
            // Two requests yield a single 0, so the dropped first request never reports.
            Frames(3);
            Assert.Equal(new[] { 0 }, codes);
        }

        [Fact]
        public void APreloadIsKeptAsCacheAndShownWithoutANewLoad()
        {
            // With videos true the Facebook unit goes into the video list, and both Google lists
            // stay empty.
            AdManager ads = Manager(new[] { "fb-unit" }, new string[0], true);
            ads.LoadRewardBasedVideoCache();
            Frames(1);
            Assert.True(ads.IsRewardBasedVideoLoad());
            // A second preload asks for nothing while one is kept.
            ads.LoadRewardBasedVideoCache();
            // Showing uses the cached video at once, so the load flag is already false before any
            // frame runs.
            ads.ShowRewardBasedVideo();
            Assert.False(ads.IsRewardBasedVideoLoad());
            Frames(1);
            // The load, then the video's impression, reward and close.
            Assert.Equal(new[] { 0, 5, 2, 3 }, codes);
        }

        [Fact]
        public void AShowRequestWithNoAnswerTimesOut()
        {
            // No unit to ask: nothing answers the show request, whose count-down runs 2 s + 1.
            AdManager ads = Manager(new string[0], new string[0], true, 2);
            ads.ShowRewardBasedVideo();
            // The failure arrives between frame 175 and frame 186, a window that brackets 180
            // frames, which is 3 s at 60 frames a second.
            Frames(174);
            Assert.Empty(codes);
            Frames(12);
            Assert.Equal(new[] { 1 }, codes);
        }

        [Fact]
        public void TheMenuLoadsABannerEachTimeAndFacebooksAfterAGoogleFailure()
        {
            StartGame();
            // Each time the menu comes up it loads and shows a banner: once at start and once more
            // after every return from settings.
            Assert.Equal(1, Logged("banner is show:True"));
            Run("click OnClickSetting\nclick SettingForm/OnClickReturn\nwait 0.2");
            Assert.Equal(2, Logged("banner is show:True"));
            // No impression line yet while Google's banner is the one shown.
            Assert.Equal(0, Logged("Banner logged impression."));
            // Google's unit now fails: Facebook's banner loads and shows.
            AdManager.instance.mobBanner_Android[0] = "";
            Run("click OnClickSetting\nclick SettingForm/OnClickReturn\nwait 0.2");
            Assert.Equal(3, Logged("banner is show:True"));
            // The impression line comes only after the fallback to Facebook.
            Assert.Equal(1, Logged("Banner logged impression."));
        }

        [Fact]
        public void InterstitialsShowEveryEighthCallOrAfterTheCooldown()
        {
            StartGame();
            OpenLevel(2, true);
            // The log is cleared so that only the impressions from the resets below are counted.
            ClearLog();
            // The first seven resets show nothing; the eighth is the first to show an ad.
            for (int i = 0; i < 7; i++)
                Run("click onClickReset\nwait 0.2");
            Assert.Equal(0, Logged("Interstitial ad logged impression."));
            Run("click onClickReset\nwait 0.2");
            Assert.Equal(1, Logged("Interstitial ad logged impression."));

            // The cooldown from adsSetting (60 s) also lets one through; not cached, it loads
            // behind the loading pop-up, which goes when the ad answers.
            Run("wait 61\nclick onClickReset\nwait 0.2");
            // 61 s is past the 60 s cooldown, so this single reset shows an ad even though it is
            // not the eighth.
            Assert.Equal(2, Logged("Interstitial ad logged impression."));
            // The loading pop-up was made for the load and is gone again.
            GameObject loading = null;
            // Only the direct children of GameUIRoot are searched; the form is found there by name
            // whether or not it is active.
            foreach (Transform form in Find("GameUIRoot").transform)
                if (form.name == "Form/LoadingForm")
                    loading = form.gameObject;
            Assert.False(loading.activeSelf);
            // With the pop-up gone, the game form is on top again.
            Assert.EndsWith("GameForm", TopName);

            // Past mission 50, every fifth call.
            Data.mAchieveMissionID = 51;
            // With mission 51 reached, four resets show nothing and the fifth shows, so the count
            // restarted after the cooldown ad.
            for (int i = 0; i < 4; i++)
                Run("click onClickReset\nwait 0.2");
            Assert.Equal(2, Logged("Interstitial ad logged impression."));
            Run("click onClickReset\nwait 0.2");
            Assert.Equal(3, Logged("Interstitial ad logged impression."));
        }

        [Fact]
        public void TheDoubleRewardVideoPaysOnceAndGreysItsButton()
        {
            StartGame();
            // Entering, swiping right to win and tapping double price plays a video, and that
            // video pays.
            Run("click OnClickEnterGame\nwait 0.5\nswipe right\nwait 2\nclick btnDoublePrice\nwait 0.2");
            uint reward = Data.mMyMoney;
            // Money after the doubling must be one of these four amounts, which are the
            // mission-pass values RewardsArePickedByWeight pins.
            Assert.Contains(reward, new uint[] { 100, 200, 300, 400 });
            Assert.EndsWith("PopMsgForm", TopName);
            Assert.Equal(string.Format(Localization.Get("strDoubleReward"), reward), Get<UILabel>("mText").text);
            Assert.False(Get<UIButton>("btnDoublePrice").enabled);
            Assert.Equal(Color.gray, Get<UISprite>("sprDoublePriceBG").color);
            // A second tap after the message has gone adds nothing, and the restart shows that the
            // single payment was saved.
            Run("wait 3\nclick btnDoublePrice\nwait 1");
            Assert.Equal(reward, Data.mMyMoney);
            Restart();
            Assert.Equal(reward, Data.mMyMoney);
        }

        [Fact]
        public void OnceTheFreeHelpIsUsedTheHelpLineCostsAVideo()
        {
            StartGame();
            OpenLevel(2, true);
            // Using the free help and then resetting leaves the help line hidden.
            Run("click onClickHelpAds\nwait 0.2\nclick onClickReset\nwait 0.2");
            Assert.False(Shown("m_missionGrid/15/sprLineHelp2"));
            ClearLog();
            // A second help tap now plays a rewarded video first and draws the line after it.
            Run("click onClickHelpAds\nwait 0.5");
            Assert.Equal(1, Logged("RewardedVideo ad logged impression."));
            Assert.True(Shown("m_missionGrid/15/sprLineHelp2"));
        }

        [Fact]
        public void AVideoThatNeverAnswersTimesOutAndTakesItsLoadingPopUp()
        {
            // The hook changes the AdManager before the game starts: no video units and a 5 s
            // count-down.
            StartGame(ads =>
            {
                ads.TotalTime = 5;
                ads.fbVideos_Android.Clear();
                ads.mobVideos_Android.Clear();
            });
            // The manager call puts up the loading pop-up, and the direct show starts a count-down
            // that nothing answers.
            GameAdsMgr.Instance.PlayVideoAds(GameAdsMgr.eVideoAdsType.eVAT_HELP);
            AdManager.instance.ShowRewardBasedVideo();
            Assert.EndsWith("LoadingForm", TopName);
            // 5.9 s is still under the 5 + 1 s count-down; by 6.1 s the timeout has logged once
            // and taken the pop-up down to the menu.
            Run("wait 5.9");
            Assert.EndsWith("LoadingForm", TopName);
            Run("wait 0.2");
            Assert.EndsWith("LoginForm", TopName);
            Assert.Equal(1, Logged("videoAdsCallBack--Time out"));
        }

        [Fact]
        public void AfterAFacebookInterstitialOneDoubleRewardTapPlaysOneVideo()
        {
            StartGame();
            // Waiting 60 s clears the interstitial cooldown, so the Next tap after the win shows
            // an interstitial.
            Run("click OnClickEnterGame\nwait 60\nswipe right\nwait 2\nclick goBtnNext\nwait 2");
            Assert.Equal(1, Logged("Interstitial ad logged impression."));
            Swipes("down", "right", "up");
            ClearLog();
            Run("click btnDoublePrice\nwait 3");
            // Code 2 is the reward code, so exactly one line means one video, rewarded once.
            Assert.Equal(1, Logged("videoAdsCall=code=2"));
        }

        // With no Facebook video unit the video comes from Google.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheTestOverlaysButtonsEachShowOneAdAtTheMenu(bool noFacebookVideo)
        {
            // When asked, the first Facebook video unit is blanked so the video comes from Google;
            // otherwise it is written back unchanged.
            StartGame(ads => ads.fbVideos_Android[0] = noFacebookVideo ? "" : ads.fbVideos_Android[0]);
            // TestAd on AppStart draws the two GUI buttons that the screen dump lists.
            Find("AppStart").AddComponent<TestAd>();
            Run("frames 1");
            string screen = Dump(null);
            Assert.Contains("GUI [Show Interstitial]", screen);
            Assert.Contains("GUI [Show Rewarded Video]", screen);
            ClearLog();
            // Facebook logs an impression and Google logs a started line, so their sum is one in
            // both cases.
            Run("tap 540 400\nwait 3");
            Assert.Equal(1, Logged("RewardedVideo ad logged impression.") + Logged("HandleRewardBasedVideoStarted"));
            Run("tap 200 860\nwait 3");
            Assert.Equal(1, Logged("Interstitial ad logged impression."));
        }
    }
}
