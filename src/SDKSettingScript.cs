/*
 * Starts the Facebook and AppsFlyer SDKs from a persistent SDKFuc object. Awake initializes
 * Facebook or, if it is already initialized, records an app activation. Start publishes the static
 * instance, keeps the object across scene loads, sets up AppsFlyer and logs one fixed Facebook
 * event.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using Facebook.Unity;
using LorneLio;

/// <summary>
/// Fixed settings; of these, only the AppsFlyer dev key is read in this file.
/// </summary>
public class SDKContent
{
    public static string Channel { get { return "GooglePlay"; } }  
    public static string APPSFLYER_DEV_KEY { get { return "YOUR_APPSFLYER_DEV_KEY"; } }
    internal static string AppsFlyerAppid { get { return "GooglePlay"; } }
}
public class SDKFuc : MonoBehaviour
{
    public static SDKFuc instance = null;

    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // 初始化Facebook SDK
            FB.Init(this.InitCallback, this.OnHideUnity, null);
        }
        else
        {
            // 如果已经初始化，立即激活app
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // 标记app事件
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Freezes game time while Facebook hides the game and restores normal speed when the game
        // is shown again.
        if (!isGameShown)
        {
            // 暂停游戏
            Time.timeScale = 0;
        }
        else
        {
            // 继续游戏
            Time.timeScale = 1;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The instance is assigned in Start, so other objects' Awake methods still see null.
        instance = this;
        DontDestroyOnLoad(instance.gameObject);
        //初始化归因
        InitAppsFlyer();
        // 发送自定的 Facebook 事件
        SendFBEvnet();

    }
   /// <summary>
   /// Logs the same completed-tutorial event on every launch, whatever the player has done.
   /// </summary>
   void SendFBEvnet()
    {
        var tutorialParameters = new Dictionary<string, object>();
        tutorialParameters[AppEventParameterName.ContentID] = "tutorial_step_1";
        tutorialParameters[AppEventParameterName.Description] = "First step in the tutorial, clicking the first button!";
        tutorialParameters[AppEventParameterName.Success] = "1";

        FB.LogAppEvent(AppEventName.CompletedTutorial, parameters: tutorialParameters);
    }

    void InitAppsFlyer()
    {

        gameObject.AddComponent<AppsFlyerTrackerCallbacks>(); //Add the AF callbacks script to our game

        GameObject AFGameObject = new GameObject("AppsFlyerTrackerCallbacks");
        AFGameObject.transform.parent = gameObject.transform;

        AppsFlyer.setAppsFlyerKey(SDKContent.APPSFLYER_DEV_KEY);
        // The AppsFlyer ID doubles as the customer user ID, and the app ID is the bundle
        // identifier. Init then runs with the dev key and the callback object name.
        var appsFlyerUID = AppsFlyer.getAppsFlyerId();
        AppsFlyer.setCustomerUserID(appsFlyerUID);

        AppsFlyer.setAppID(Application.identifier);

        AppsFlyer.init(SDKContent.APPSFLYER_DEV_KEY, "AppsFlyerTrackerCallbacks");
        AppsFlyer.setAndroidIdData(SystemInfo.deviceUniqueIdentifier);
    }
}
