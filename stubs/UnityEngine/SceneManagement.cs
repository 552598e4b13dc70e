// Stand-in for Unity's SceneManagement: scenes are the build actions registered with Host.RegisterScene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public readonly string name;
        public readonly int buildIndex;
        public bool isLoaded;
        public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() => data != null;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);
        internal static void ClearEvents() => sceneLoaded = null;

        public static int sceneCount => Host.loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(Host.loaded[index]);
        /// <summary>
        /// Matches the exact name only, while Unity also accepts the scene's path as listed in the
        /// build settings.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(Host.loaded.Find(s => s.name == name));
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int i = Host.SceneIndex(name);
            if (i < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered"); return null; }
            return Host.LoadScene(i, mode);
        }
        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Host.LoadScene(buildIndex, mode);
        public static AsyncOperation UnloadSceneAsync(string name) => Host.UnloadScene(name);
    }
}
