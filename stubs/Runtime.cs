// Stand-in for Unity's runtime services: Application, Screen, Input, Debug, Gizmos, ScreenCapture,
// Resources, SceneManager, assets and asset bundles, WWW, audio, renderers, Animator and Camera.
// Nothing is drawn and no sound is played; the values the host sets live in UnityHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WSAPlayerX64 = 18,
        WSAPlayerX86 = 19,
        WSAPlayerARM = 20
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        C = 99,
        X = 120,
        Z = 122
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: the platform is always LinuxEditor, on any machine.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
        public static bool isEditor { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static string identifier { get { return "com.example.bugsmasher"; } }
        public static string dataPath { get { return Path.Combine(UnityHost.DataFolder, "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(UnityHost.DataFolder, "StreamingAssets"); } }
        public static string persistentDataPath { get { return UnityHost.DataFolder; } }

        public static void Quit()
        {
            // Unity ignores Quit in the editor; here isEditor is true, yet Quit still logs and
            // sets the flag that stops UnityHost.Run.
            Debug.Log("Application.Quit");
            UnityHost.QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get { return UnityHost.ScreenWidth; } }
        public static int height { get { return UnityHost.ScreenHeight; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseButton;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
    }

    public static class Debug
    {
        public static void Log(object message) { UnityHost.Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { UnityHost.Write("Warning: " + message); }
        public static void LogError(object message) { UnityHost.Write("Error: " + message); }

        public static void LogException(Exception exception)
        {
            UnityHost.Exceptions.Add(exception);
            UnityHost.Write("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + string.Join(" ", exception.StackTrace?.Split('\n').Take(3).Select(l => l.Trim()) ?? new string[0]));
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // Only logs the file name and writes no image, unlike Unity, which saves a PNG.
            Debug.Log("CaptureScreenshot: " + filename);
        }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    // Assets --------------------------------------------------------------------------------------

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public class Texture2D : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, Object[]> registered = new Dictionary<string, Object[]>();
        Object[] assets;

        static string Key(string path) { return Path.GetFullPath(path); }

        internal static void Register(string path, Object[] assets) { registered[Key(path)] = assets; }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            // Only bundles given to UnityHost.RegisterBundle are found; the file at the path is
            // never read.
            if (registered.TryGetValue(Key(path), out var assets))
            {
                request.assetBundle = new AssetBundle { assets = assets, name = System.IO.Path.GetFileName(path) };
            }
            else
            {
                Debug.LogError("Unable to open archive file: " + path);
            }
            return request;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest { asset = assets.FirstOrDefault(a => a is T && a.name == name) };
        }

        public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class WWW : YieldInstruction
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                text = File.ReadAllText(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get; private set; }
        public string error { get; private set; }
    }

    // Audio -------------------------------------------------------------------------------------------

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        float playEnd = -1f;
        float oneShotEnd = -1f;
        bool paused;

        public bool isPlaying
        {
            get { return !paused && (playEnd < 0 ? false : loop || Time.time < playEnd) || Time.time < oneShotEnd; }
        }

        /// <summary>
        /// A plain value that nothing advances, unlike Unity's playback position.
        /// </summary>
        public float time { get; set; }

        public void Play()
        {
            paused = false;
            playEnd = Time.time + (clip == null ? 0 : clip.length);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            oneShotEnd = Math.Max(oneShotEnd, Time.time + oneShot.length);
        }

        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    // Renderers and animation ---------------------------------------------------------------------

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class Animator : Behaviour
    {
        public bool isInitialized { get { return gameObject.activeInHierarchy; } }

        public void SetInteger(string name, int value) { }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.liveObjects.ToArray())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>
        /// The camera always maps as orthographic. With orthographicSize 5 and a screen 1280 pixels
        /// high, one pixel is 10/1280 = 0.0078125 units, and the screen centre with z 0 maps to the
        /// camera's position.
        /// </summary>
        float UnitsPerPixel { get { return orthographicSize * 2f / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - pixelWidth / 2f) * UnitsPerPixel, (position.y - pixelHeight / 2f) * UnitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.rotation.Inverse() * (position - transform.position);
            return new Vector3(local.x / UnitsPerPixel + pixelWidth / 2f, local.y / UnitsPerPixel + pixelHeight / 2f, local.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built at the end of the frame, after the old one is gone.
        public static void LoadScene(int sceneBuildIndex)
        {
            UnityHost.LoadSceneAtEndOfFrame(sceneBuildIndex);
        }
    }
}
