/*
 * Unity's JsonUtility cannot read or write a top-level array, so each array type gets a private
 * wrapper class whose Items field holds it. The Get methods parse into the wrapper and return its
 * Items; the Set methods wrap the array and write JSON. GamePlayerSettings is itself a class, so
 * it is read and written directly without a wrapper.
 */
using UnityEngine;

public static class JsonHelper
{
    [System.Serializable]
    private class WrapperBundleData
    {
        public BundleData[] Items;
    }

    [System.Serializable]
    private class WrapperGamesSceneSettings
    {
        public GameSceneSettings[] Items;
    }

    /// <summary>
    /// Incoming JSON must hold the array under an Items key matching the wrapper field name.
    /// </summary>
    public static BundleData[] GetBundleData(string json)
    {
        WrapperBundleData wrapper = JsonUtility.FromJson<WrapperBundleData>(json);
        return wrapper.Items;
    }

    public static string SetBundleData(BundleData[] array)
    {
        WrapperBundleData wrapper = new WrapperBundleData();
        wrapper.Items = array;
        // The true argument asks JsonUtility for indented, human-readable output.
        return JsonUtility.ToJson(wrapper, true);
    }

    public static GameSceneSettings[] GetGameSceneSettings(string json)
    {
        WrapperGamesSceneSettings wrapper = JsonUtility.FromJson<WrapperGamesSceneSettings>(json);
        return wrapper.Items;
    }

    public static string SetGameSceneSettings(GameSceneSettings[] array)
    {
        WrapperGamesSceneSettings wrapper = new WrapperGamesSceneSettings();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, true);
    }

    public static GamePlayerSettings GetGamePlayerSettings(string json)
    {
        return JsonUtility.FromJson<GamePlayerSettings>(json);
    }

    public static string SetGamePlayerSettings(GamePlayerSettings settings)
    {
        return JsonUtility.ToJson(settings, true);
    }
}
