// One game session on the stand-in engine: it builds the game's bundles and scenes, opens the
// bootstrap scene, then runs typed commands: wait, click, key, show, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class Session
{
    /// <summary>
    /// Every command's reply is written here, and the constructor hands the same writer to
    /// UnityHost, so engine output and replies share one stream.
    /// </summary>
    readonly TextWriter output;

    public Session(string dataFolder, TextWriter output)
    {
        this.output = output;
        UnityHost.Output = output;
        // A null folder falls back to "bugsmasher" under the system temp path; the path is made
        // absolute and the folder created before Scenes.Start runs.
        UnityHost.DataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(Path.GetTempPath(), "bugsmasher"));
        Directory.CreateDirectory(UnityHost.DataFolder);
        Scenes.Start();
        // The logo screen loads the game; the main menu is up once the loading screen is gone.
        for (int i = 0; i < 1000 && !(MainScreen.instance != null && LoadingScreen.instance != null && !LoadingScreen.instance.gameObject.activeSelf); i++)
        {
            // Each pass runs one frame; after 1000 frames the constructor returns even if the menu
            // never came up, so a stalled load cannot hang the session.
            UnityHost.Frame();
        }
    }

    // Runs one command line; false once the session is over.
    public bool Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces count as one separator; a blank line does
        // nothing and keeps the session going.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        float x, y, seconds;
        switch (words[0])
        {
            case "quit":
                return false;
            // Invariant culture makes "0.5" half a second on any locale; a bad number or extra
            // words fall through to the usage line.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                UnityHost.Run(seconds);
                break;
            // Enum.TryParse ignores case, so "escape" gives KeyCode.Escape, and it also takes a
            // numeric word as the matching KeyCode value.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key) && key != KeyCode.None:
                UnityHost.PressKey(key);
                break;
            case "show" when words.Length <= 2:
                // Without a path, every active root is printed with its active subtree; with a
                // path, only that object, and nothing is printed when Find gives null.
                foreach (var go in words.Length == 1 ? UnityHost.Roots().Where(g => g.activeSelf) : new[] { Find(words[1]) }.Where(g => g != null))
                {
                    Show(go.transform, PathOf(go.transform));
                }
                break;
            // && binds tighter than ||, so the guard takes a bare path or a path with two numbers;
            // three words or non-numeric coordinates go to the default case.
            case "click" when words.Length == 2 || words.Length == 4 && Number(words[2], out x) && Number(words[3], out y):
                var target = Find(words[1]);
                if (target == null)
                {
                    output.WriteLine("no active object at " + words[1]);
                    break;
                }
                // x and y were only parsed for the guard, so they are parsed again here; without
                // coordinates the tap lands at the object's own ScreenPosition.
                Vector2 position = words.Length == 4 ? new Vector2(Number(words[2]), Number(words[3])) : ScreenPosition(target.transform);
                if (!UnityHost.Tap(target, position)) output.WriteLine(words[1] + " does not take taps now");
                break;
            default:
                output.WriteLine("can't read '" + line.Trim() + "': use wait SECONDS, click PATH [X Y], key KEYCODE, show [PATH] or quit");
                break;
        }
        // Even a command that worked ends the session once the game itself has asked to quit.
        return !UnityHost.QuitRequested;
    }

    static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Gives 0 when parsing fails, since the out value is then the default; it is only called after
    /// the checking overload has accepted the word.
    /// </summary>
    static float Number(string word)
    {
        Number(word, out float value);
        return value;
    }

    /// <summary>
    /// "/Canvas/Menu/" and "Canvas/Menu" are read alike; roots sharing the first name are tried in
    /// turn, and the first whose remaining path leads to an object active in the hierarchy wins.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Trim('/').Split('/');
        foreach (var root in UnityHost.Roots())
        {
            if (root.name != names[0] || !root.activeSelf) continue;
            var t = names.Length == 1 ? root.transform : root.transform.Find(string.Join("/", names.Skip(1)));
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    static string PathOf(Transform t)
    {
        // Builds the same slash form Find reads, so a path printed by show can be passed straight
        // to click.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // A UI object sits at its screen position; a world object is seen through the main camera.
    public static Vector2 ScreenPosition(Transform t)
    {
        if (t is RectTransform || Camera.main == null) return t.position;
        return Camera.main.WorldToScreenPoint(t.position);
    }

    void Show(Transform t, string path)
    {
        // An inactive object hides its whole subtree, since the recursion stops here.
        if (!t.gameObject.activeSelf) return;
        var line = new StringBuilder(path);
        var text = t.GetComponent<UnityEngine.UI.Text>();
        var mesh = t.GetComponent<TextMesh>();
        // Text wins over TextMesh when both exist; newlines become \n so each object stays on one
        // output line.
        if (text != null || mesh != null) line.Append("  \"").Append((text != null ? text.text : mesh.text).Replace("\n", "\\n")).Append('"');
        if (!(t is RectTransform))
        {
            var p = ScreenPosition(t);
            // Only non-UI objects get a position, rounded to whole pixels, e.g. "  @320 240".
            line.Append(string.Format(CultureInfo.InvariantCulture, "  @{0:F0} {1:F0}", p.x, p.y));
        }
        output.WriteLine(line.ToString());
        foreach (Transform child in t) Show(child, path + "/" + child.name);
    }
}
