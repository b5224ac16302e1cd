// Stand-in for the Umeng analytics Unity SDK: session start-up; keeps and logs what it is told.
namespace Umeng
{
    public static class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }
        public static bool IsStarted { get; private set; }
        // The SDK's own logging is on until it is switched off.
        public static bool LogEnabled { get; private set; } = true;

        static Analytics()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                AppKey = null;
                ChannelId = null;
                IsStarted = false;
                LogEnabled = true;
            };
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            IsStarted = true;
            UnityEngine.Debug.Log("Umeng.Analytics.StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            LogEnabled = value;
            UnityEngine.Debug.Log("Umeng.Analytics.SetLogEnabled " + value);
        }
    }
}
