/*
 * Draws two on-screen buttons that test the ad manager. Each click builds a callback, hands it to
 * AdManager.instance, then asks it to load the matching ad cache. The callback shows the ad only
 * when it is given code 0.
 */
using UnityEngine;

public class TestAd : MonoBehaviour
{
    static AdManager.InterstitialAdsCallBack cb_i;
    static AdManager.VideoAdsCallBack cb_v;

	// Use this for initialization
	void Start ()
	{
    }
	
	// Update is called once per frame
	void Update ()
	{
    }

    public void OnGUI ()
    {
        // Sizes are fractions of the screen, so the layout scales: on a 1000x500 screen each
        // button is 350x75, the interstitial sits at x=100 and the video at x=550.
        var buttonWidth = 0.35f * Screen.width;
        var buttonHeight = 0.15f * Screen.height;
        var buttonItv = 0.1f * Screen.width;
        var buttonX = 0.55f * Screen.width;

        Rect fullScreenButtom = new Rect (buttonItv, 0.575f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button (fullScreenButtom, "Show\nInterstitial")) {
            // Only code 0 shows the interstitial; code 1 and any other code do nothing here.
            AdManager.InterstitialAdsCallBack cb = new AdManager.InterstitialAdsCallBack ((code, mgs) => {
                if (code == 0) {
                    AdManager.instance.ShowInterstitial ();
                } else if (code == 1) {
                }
            });
            // The callback is passed in before the cache load is requested.
            AdManager.instance.ClickInterstitialAds (cb);
            AdManager.instance.LoadInterstitialCache ();
        }

        Rect videoScreenButtom = new Rect (buttonX, 0.225f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button (videoScreenButtom, "Show\nRewarded Video")) {
            // Only code 0 shows the video; codes 1 and 2 have empty branches.
            AdManager.VideoAdsCallBack cb = new AdManager.VideoAdsCallBack ((code, mgs) => {
                if (code == 0) {
                    AdManager.instance.ShowRewardBasedVideo ();
                } else if (code == 1) {
               
                } else if (code == 2) {
               
                }
            });
           
            AdManager.instance.ClickVideoAds (cb);
            AdManager.instance.LoadRewardBasedVideoCache ();
        }
    }
}
