// Stand-in for the Google Mobile Ads Unity plugin: banner size and position, and the event arguments.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        // A banner as wide as the screen.
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
