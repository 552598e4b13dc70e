/*
 * Starts the Unity Analytics SDK with a fixed project id when the component starts, and applies
 * the inspector-chosen log level unless that level is None.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
    public LogLevel logLevel;
    void Start()
    {
        const string unityAnalyticsProjectId = "YOUR_UNITY_ANALYTICS_PROJECT_ID";
        UnityAnalytics.StartSDK(unityAnalyticsProjectId);

        if (logLevel != LogLevel.None)
        {
            UnityAnalytics.SetLogLevel(logLevel, true);
        }
    }
}
