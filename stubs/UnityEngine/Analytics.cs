// Stand-in for the Unity Analytics SDK (a service): records calls, sends nothing.
namespace UnityEngine.Cloud.Analytics
{
    public enum LogLevel { None = 0, Error = 1, Warning = 2, Info = 3 }

    public static class UnityAnalytics
    {
        public static string startedAppId { get; private set; } // the app id StartSDK was given, null before
        public static LogLevel logLevel { get; private set; }

        public static void StartSDK(string appId) => startedAppId = appId;

        public static void SetLogLevel(LogLevel logLevel, bool throwOnErrors) => UnityAnalytics.logLevel = logLevel;

        internal static void Reset() { startedAppId = null; logLevel = LogLevel.None; }
    }
}
