/*
 * Holds the story names and saves or loads the player's settings as JSON text through JsonHelper;
 * settingsPath gives settings.json under the persistent data folder, and loading a missing file
 * gives null.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public static class ResourceManager
{
    // Placeholders: the stories' real names are not in these files.
    public static readonly string[] storyNames = Enumerable.Range(1, 22).Select(i => "Story " + i).ToArray();

    const string settingsFileName = "settings.json";

    public static string settingsPath()
    {
        return Path.Combine(Application.persistentDataPath, settingsFileName);
    }

    public static void SaveData(GamePlayerSettings settings, string path)
    {
        File.WriteAllText(path, JsonHelper.SetGamePlayerSettings(settings));
    }

    public static GamePlayerSettings LoadData(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        return JsonHelper.GetGamePlayerSettings(File.ReadAllText(path));
    }
}
