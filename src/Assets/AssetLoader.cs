/*
 * Keeps a static cache of asset bundles keyed by name, plus helpers that load assets either from
 * those bundles or from the Resources folder. DownloadAssetBundle is a coroutine that loads one
 * bundle from a URL through WWW, or from a local file, and then records it. GetAssetBundle and
 * LoadAssetWithSubAssetsAsync read that cache, so the bundle must be downloaded first. Unload
 * releases a bundle and forgets it. With useAssetBundles returning false, DownloadAssetBundle ends
 * before loading anything, and only the Resources-based loaders return assets.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class AssetLoader
{
    /// <summary>
    /// Returns false, so DownloadAssetBundle stops at its first check.
    /// </summary>
    public static bool useAssetBundles
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// In the editor, dataPath is the project's Assets folder, so StreamingAssets is reached
    /// beneath it; in a player, Unity's streamingAssetsPath is used instead.
    /// </summary>
    public static string basePath
    {
        get
        {
            if (Application.isEditor)
            {
                return Application.dataPath + "/StreamingAssets/AssetBundles/";
            }
            return Application.streamingAssetsPath + "/AssetBundles/";
        }
    }

    private static Dictionary<string, AssetBundle> dictAssetBundleRefs = new Dictionary<string, AssetBundle>();

    public static bool IsAssetBundleLoaded(string name)
    {
        return dictAssetBundleRefs.ContainsKey(name);
    }

    public static AssetBundle GetAssetBundle(string name)
    {
        if (dictAssetBundleRefs.ContainsKey(name))
        {
            return dictAssetBundleRefs[name];
        }
        throw new UnityException("Asset bundle is not loaded: " + name);
    }

    public static IEnumerator DownloadAssetBundle(string name)
    {
        // Skipping already-loaded names keeps the Add at the end from throwing on a duplicate key.
        if (IsAssetBundleLoaded(name) || (!useAssetBundles))
        {
            yield break;
        }

        AssetBundle bundle = null;
        var path = basePath + name + ".unity3d";
        if (path.Contains("://") && !path.StartsWith("jar:"))
        {
            var url = basePath + name + ".unity3d";
            Debug.Log("Downloading asset bundle from URL: " + url);
            var www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                // Throwing here ends the coroutine before the bundle is recorded, so the name
                // stays unloaded.
                throw new UnityException("WWW download:" + www.error);
            }
            else
            {
                bundle = www.assetBundle;
            }
        }
        else
        {
            var bundleExists = File.Exists(path);
            if (!bundleExists)
            {
                throw new UnityException("Asset bundle not found: " + path);
            }
            else
            {
                if (!Application.isEditor)
                {
                    Debug.Log("Load asset bundle from file: " + path);
                }

                bundle = AssetBundle.LoadFromFile(path);
            }
        }

        // Recording the bundle is what makes GetAssetBundle and LoadAssetWithSubAssetsAsync
        // succeed for this name.
        dictAssetBundleRefs.Add(name, bundle);
    }

    public static void Unload(string name, bool allObjects)
    {
        if (dictAssetBundleRefs.ContainsKey(name))
        {
            // Passing true for allObjects also destroys the objects already loaded from the
            // bundle; unknown names are ignored.
            dictAssetBundleRefs[name].Unload(allObjects);
            dictAssetBundleRefs.Remove(name);
        }
    }

    public static ResourceRequest LoadAssetFromResourcesAsync(string bundleName, string animationName)
    {
        // Builds a Resources path such as "enemies/walk" from bundle "enemies" and animation
        // "walk".
        return Resources.LoadAsync(bundleName + "/" + animationName);
    }

    public static AssetBundleRequest LoadAssetWithSubAssetsAsync(string bundleName, string assetName)
    {
        // Throws UnityException if DownloadAssetBundle has not stored this bundle.
        var assetBundle = GetAssetBundle(bundleName);
        return assetBundle.LoadAssetWithSubAssetsAsync(assetName);
    }
    
    public static T LoadAssetWithSubAssets<T>(string bundleName, string assetName) where T : Object
    {
        return Resources.Load<T>(bundleName + "/" + assetName);
    }
}
