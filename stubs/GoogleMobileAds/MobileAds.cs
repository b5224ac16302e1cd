// Stand-in for the Google Mobile Ads Unity plugin: SDK start-up; keeps what it was told.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }
        public static bool IOSAppPauseOnBackground { get; private set; }

        static MobileAds()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                AppId = null;
                IOSAppPauseOnBackground = false;
            };
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
            IOSAppPauseOnBackground = pause;
        }

        public static void Initialize(string appId)
        {
            AppId = appId;
        }
    }
}
