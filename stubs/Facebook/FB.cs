// Stand-in for the Facebook SDK for Unity: initialisation and app events; keeps and logs every call.
using System.Collections.Generic;
using System.Globalization;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        // Every call, in order: "Init", "ActivateApp", "LogAppEvent <event> [<valueToSum>] [{name=value, ...}]".
        public static readonly List<string> Calls = new List<string>();

        public static bool IsInitialized { get; private set; }

        static FB()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                Calls.Clear();
                IsInitialized = false;
            };
        }

        // No dialog ever covers the game here, so onHideUnity is never called.
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            Record("Init");
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            // This only records and logs the call here, while the Facebook SDK reports an app
            // activation to Facebook.
            Record("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // Nothing is sent here: the call is only recorded and logged, while the Facebook SDK
            // sends the event to Facebook.
            string call = "LogAppEvent " + logEvent;
            if (valueToSum.HasValue)
                call += " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
            if (parameters != null)
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, object> pair in parameters)
                    pairs.Add(pair.Key + "=" + pair.Value);
                call += " {" + string.Join(", ", pairs) + "}";
            }
            Record(call);
        }

        static void Record(string call)
        {
            Calls.Add(call);
            UnityEngine.Debug.Log("FB." + call);
        }
    }

    public static class AppEventName
    {
        public const string CompletedTutorial = "CompletedTutorial";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "ContentID";
        public const string Description = "Description";
        public const string Success = "Success";
    }
}
