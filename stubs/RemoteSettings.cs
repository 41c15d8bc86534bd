// Stand-in for Unity's remote settings: the key/values come from RemoteSettings.json in
// Application.persistentDataPath, read at ForceUpdate; a missing file or key gives the default.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        public static void ForceUpdate()
        {
            string path = Path.Combine(Application.persistentDataPath, "RemoteSettings.json");
            // Reads the file and raises Updated before returning, whereas Unity's ForceUpdate
            // fetches from its server and raises Updated later.
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
            Updated?.Invoke();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            if (!values.TryGetValue(key, out var v)) return defaultValue;
            return v.ValueKind == JsonValueKind.True || v.ValueKind != JsonValueKind.False && defaultValue;
        }
    }
}
