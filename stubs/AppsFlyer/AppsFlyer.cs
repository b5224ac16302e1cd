// Stand-in for the AppsFlyer Unity plugin: attribution set-up; keeps and logs what it is told.
using System;

public static class AppsFlyer
{
    static string appsFlyerId;

    public static string DevKey { get; private set; }
    public static string CustomerUserId { get; private set; }
    public static string AppId { get; private set; }
    public static string AndroidId { get; private set; }
    public static string CallbackObjectName { get; private set; }
    public static bool IsInitialized { get; private set; }

    static AppsFlyer()
    {
        UnityEngine.Engine.Resetting += () =>
        {
            appsFlyerId = null;
            DevKey = null;
            CustomerUserId = null;
            AppId = null;
            AndroidId = null;
            CallbackObjectName = null;
            IsInitialized = false;
        };
    }

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
        Log("setAppsFlyerKey " + key);
    }

    // The id the SDK gives this install: made on first request, then kept.
    public static string getAppsFlyerId()
    {
        if (appsFlyerId == null)
            appsFlyerId = Guid.NewGuid().ToString("N");
        return appsFlyerId;
    }

    public static void setCustomerUserID(string id)
    {
        CustomerUserId = id;
        Log("setCustomerUserID " + id);
    }

    public static void setAppID(string appId)
    {
        AppId = appId;
        Log("setAppID " + appId);
    }

    // Attribution results would be sent to the object named callbackObjectName; there are none here.
    public static void init(string devKey, string callbackObjectName)
    {
        DevKey = devKey;
        CallbackObjectName = callbackObjectName;
        IsInitialized = true;
        Log("init " + devKey + " " + callbackObjectName);
    }

    public static void setAndroidIdData(string androidId)
    {
        AndroidId = androidId;
        Log("setAndroidIdData " + androidId);
    }

    static void Log(string call)
    {
        UnityEngine.Debug.Log("AppsFlyer." + call);
    }
}
