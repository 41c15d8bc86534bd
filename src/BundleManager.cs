/*
 * Loads a per-platform JSON list of asset bundle names, then loads typed assets from those bundles
 * in StreamingAssets, with every load running as a coroutine started through ApplicationManager.
 * LoadBundlesList has to finish first, because it fills the static bundlesData name list that
 * LoadAssetsFromBundle checks before opening any bundle. Platform supplies the folder and file
 * name used by both steps, and EditorReplace overrides it when non-empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
/// <summary>
/// One entry of the bundle list file; LoadBundlesListFromFile keeps only Name from each parsed
/// entry.
/// </summary>
[System.Serializable]
public class BundleData
{
    public uint Crc;
    public String Path;
    public String Name;
    public BundleData(uint crc, String path, String name)
    {
        Crc = crc;
        Path = path;
        Name = name;
    }
}
public static class BundleManager
{
    /// <summary>
    /// Bundle names from the list file, empty until LoadBundlesListFromFile completes; each call
    /// appends, so a second load adds duplicates, which Contains tolerates.
    /// </summary>
    static List<string> bundlesData = new List<string>();
    /// <summary>
    /// When non-empty, Platform returns this instead of the runtime platform name.
    /// </summary>
    static public string EditorReplace = string.Empty;
    public static string Platform
    {
        get
        {
            // Example: IPhonePlayer becomes "iOS" and Android stays "Android".
            string platform = (EditorReplace.Length > 0) ? EditorReplace : Application.platform.ToString().Replace("IPhonePlayer", "iOS");
            // The three Windows Store player variants share one "WSAPlayer" folder, and this check
            // runs after the override, so on those players it wins over EditorReplace.
            if ((Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM))
                platform = "WSAPlayer";
            return platform;
        }
    }

    public static string LocalAssetPath(string name, bool platform = true)
    {
        // A name that already carries a URL scheme is returned unchanged.
        if (name.Contains("://"))
            return name;

        // Desktop and editor default: a file URL into StreamingAssets with colons stripped, so a
        // drive letter "C:" becomes "C".
        string result = "file://" + Application.streamingAssetsPath.Replace(":", string.Empty) + "/";
        if (Application.isMobilePlatform)
        {
            // Android streaming assets sit inside the package, hence the jar: URL; iOS uses the
            // Raw folder with no scheme.
            if (Application.platform == RuntimePlatform.Android)
                result = "jar:file://" + Application.dataPath + "!/assets";
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                result = Application.dataPath + "/Raw";
            else if (Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM)
                result = Application.streamingAssetsPath + "/";
        }

        // With platform true the result is like ".../Android/name"; the list loader passes false
        // because its file is named after the platform instead.
        if (platform)
            result = Path.Combine(result, Platform);

        return Path.Combine(result, name);
    }

    /// <summary>
    /// The callback runs only after a successful load; a WWW error ends the coroutine without
    /// calling it.
    /// </summary>
    public static void LoadBundlesList(Callback callback)
    {
        ApplicationManager.BeginCoroutine(LoadBundlesListFromFile(callback));
    }

    /// <summary>
    /// This overload always unloads the bundle after the callback.
    /// </summary>
    public static void LoadAssets<T>(BundlesNames bundleName, System.Action<List<T>> callback, params string[] assetsNames) where T : UnityEngine.Object
    {
        ApplicationManager.BeginCoroutine(LoadAssetsFromBundle<T>(bundleName, true, assetsNames, callback));
    }
    public static void LoadAssets<T>(BundlesNames bundleName, System.Action<List<T>> callback, bool unload, params string[] assetsNames) where T : UnityEngine.Object
    {
        ApplicationManager.BeginCoroutine(LoadAssetsFromBundle<T>(bundleName, unload, assetsNames, callback));
    }

    public static IEnumerator LoadBundlesListFromFile(Callback callback)
    {
        // On Android, for example, this reads "Android.json" from the streaming assets root.
        string localAssetPath = LocalAssetPath(Platform + ".json", false);
        string assetsData = string.Empty;
        // iOS and WSA read the file synchronously and leave assetsData empty when it is missing;
        // other platforms fetch through WWW because the path is a URL.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (System.IO.File.Exists(localAssetPath))
            {
                assetsData = System.IO.File.ReadAllText(localAssetPath);
            }
        }
        else if ((Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM))
        {
            if (System.IO.File.Exists(localAssetPath))
            {
                assetsData = System.IO.File.ReadAllText(localAssetPath);
            }
        }
        else
        {
            WWW www = new WWW(localAssetPath);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error loading assets file: " + www.error);
                yield break;
            }
            assetsData = www.text;
        }

        BundleData[] loadedData = JsonHelper.GetBundleData(assetsData);
        foreach (var data in loadedData)
        {
            bundlesData.Add(data.Name);
        }

        callback.Invoke();
    }

    public static IEnumerator LoadAssetsFromBundle<T>(BundlesNames bundleName, bool unload, string[] assetsNames, System.Action<List<T>> callback) where T : UnityEngine.Object
    {
        string _bundleName = bundleName.ToString();
        // An unknown bundle, or a list that is not loaded yet, gives the callback null rather than
        // an empty list.
        if (!bundlesData.Contains(_bundleName))
        {
            callback.Invoke(null);
            yield break;
        }

        AssetBundle aBundle = null;
        List<T> assets = new List<T>();
        // Opens streamingAssetsPath/Platform/bundleName directly, without LocalAssetPath, so no
        // URL scheme is added.
        AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath + Path.AltDirectorySeparatorChar + Platform, _bundleName));
        yield return bundleRequest;

        aBundle = bundleRequest.assetBundle;
        // Null names load every asset of type T; otherwise each name is loaded in turn, and a name
        // that is not found adds a null entry.
        if (assetsNames != null)
        {
            foreach (var name in assetsNames)
            {
                AssetBundleRequest assetRequest = aBundle.LoadAssetAsync<T>(name);
                yield return assetRequest;
                assets.Add((T)assetRequest.asset);
            }
        }
        else
        {
            assets = new List<T>(aBundle.LoadAllAssets<T>());
        }

        // The callback runs before Unload(false), which frees the bundle but keeps the loaded
        // assets alive, so the list stays usable.
        callback.Invoke(assets);
        if (unload)
        {
            aBundle.Unload(false);
        }
        yield return new WaitForEndOfFrame();
    }
}
