// Stand-in for Unity's asset loading: Resources (TextAssets from Resources/ beside the running assembly), WWW, AssetBundle.
using System;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset => allAssets.Length > 0 ? allAssets[0] : null;
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            // Only TextAsset or a type it derives from can be loaded here; Unity also loads
            // textures, prefabs and other asset types through Resources.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                    return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(full) };
            return null;
        }
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path), isDone = true };
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path), isDone = true };
    }

    // file:// URLs are read from disk; there is no network
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            if (!url.StartsWith("file://")) error = "no network";
            else
            {
                try { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { error = e.Message; }
            }
        }
        public string url { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public string error { get; }
        public bool isDone => true;
        public AssetBundle assetBundle => null;
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { name = Path.GetFileNameWithoutExtension(path) } : null;
        /// <summary>
        /// The name is ignored and the request comes back done with no assets, unlike Unity, which
        /// loads the named asset and its sub-assets.
        /// </summary>
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name) => new AssetBundleRequest { isDone = true };
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
