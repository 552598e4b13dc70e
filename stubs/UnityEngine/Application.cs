// Stand-in for Unity's Application: a player that is no genuine Unity build; settings come from Host.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static bool genuineCheckAvailable => true;
        public static bool genuine => false;
        public static bool isEditor => Host.isEditor;
        public static bool isWebPlayer => false;
        public static RuntimePlatform platform => Host.platform;
        public static string installerName => Host.installerName;
        public static string version => Host.version;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static int levelCount => Host.levelCount;
        public static AsyncOperation LoadLevelAsync(int index) => Host.LoadScene(index, LoadSceneMode.Single);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
        /// <summary>
        /// Only records the address in Host.lastOpenedUrl, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Host.lastOpenedUrl = url;
        public static void Quit() => Host.quitRequested = true;
    }
}
