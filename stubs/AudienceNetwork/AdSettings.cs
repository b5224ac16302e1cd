// Stand-in for the Audience Network Unity SDK: settings, banner size and banner position.
using System.Collections.Generic;

namespace AudienceNetwork
{
    public static class AdSettings
    {
        public static readonly List<string> TestDevices = new List<string>();

        static AdSettings()
        {
            UnityEngine.Engine.Resetting += () => TestDevices.Clear();
        }

        public static void AddTestDevice(string deviceIdHash)
        {
            TestDevices.Add(deviceIdHash);
        }
    }

    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public enum AdPosition
    {
        TOP,
        BOTTOM,
        CUSTOM
    }
}
