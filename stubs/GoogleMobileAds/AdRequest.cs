// Stand-in for the Google Mobile Ads Unity plugin: an ad request and its builder.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public const string TestDeviceSimulator = "Simulator";

        // What the request carries; the stand-in fills every request whatever they hold.
        internal readonly List<string> TestDevices;
        internal readonly Dictionary<string, string> Extras;

        private AdRequest(List<string> testDevices, Dictionary<string, string> extras)
        {
            TestDevices = testDevices;
            Extras = extras;
        }

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();
            readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(testDevices), new Dictionary<string, string>(extras));
            }
        }
    }
}
