using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using System.Text.RegularExpressions;

// A game as the console host starts it, in its own load context (so the scripts' statics start
// fresh) and its own data folder, driven by the host's commands.
public sealed class Game : IDisposable
{
    class Isolated : AssemblyLoadContext
    {
        public Isolated() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name == "UnityEngine" || name.Name == "Assembly-CSharp" || name.Name == "example"
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                : null;
        }
    }

    readonly Isolated context = new Isolated();
    readonly StringWriter output = new StringWriter();
    readonly object session;
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "bugsmasher-tests", Guid.NewGuid().ToString("N"));

    public Game(int seed = 1, string remoteSettings = null)
    {
        Directory.CreateDirectory(DataFolder);
        if (remoteSettings != null) File.WriteAllText(Path.Combine(DataFolder, "RemoteSettings.json"), remoteSettings);
        Type("UnityEngine.Random").GetMethod("InitState").Invoke(null, new object[] { seed });
        session = Activator.CreateInstance(Type("Session"), DataFolder, output);
    }

    public Type Type(string name)
    {
        foreach (var assembly in new[] { "UnityEngine", "Assembly-CSharp", "example" })
        {
            var type = context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name);
            if (type != null) return type;
        }
        throw new ArgumentException(name);
    }

    public string Log { get { return output.ToString(); } }

    // Runs a host command and gives what it printed.
    public string Do(string line)
    {
        int start = output.GetStringBuilder().Length;
        bool goesOn = (bool)session.GetType().GetMethod("Execute").Invoke(session, new object[] { line });
        Quit = !goesOn;
        return output.ToString().Substring(start);
    }

    public bool Quit { get; private set; }

    public string Click(string path) { return Do("click " + path); }

    public string Wait(float seconds) { return Do("wait " + seconds.ToString(CultureInfo.InvariantCulture)); }

    // The active objects under a path, as show prints them.
    public string[] Show(string path) { return Do("show " + path).Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray(); }

    public bool IsShown(string path) { return Show(path).Length > 0; }

    // The text of the Text at a path, null where it isn't shown.
    public string Text(string path)
    {
        var line = Show(path).FirstOrDefault();
        var match = line == null ? null : Regex.Match(line, "^[^\"]*  \"(.*)\"");
        return match != null && match.Success ? match.Groups[1].Value : null;
    }

    // The bugs on the field with their screen positions.
    public List<(string name, float x, float y)> Bugs()
    {
        return Show("GameSceneManager(Clone)/Bugs")
            .Select(l => Regex.Match(l, @"^GameSceneManager\(Clone\)/Bugs/(\w+)  @(-?\d+) (-?\d+)$"))
            .Where(m => m.Success)
            .Select(m => (m.Groups[1].Value, float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value)))
            .ToList();
    }

    public string Smash(float x, float y)
    {
        return Do(string.Format(CultureInfo.InvariantCulture, "click GameScreen/TouchField {0} {1}", x, y));
    }

    // Taps the bugs until none is left on the field.
    public void SmashAll(int taps = 40)
    {
        for (int i = 0; i < taps; i++)
        {
            var bugs = Bugs();
            if (bugs.Count == 0) return;
            Smash(bugs[0].x, bugs[0].y);
        }
    }

    // From the main menu: opens the selected level and starts the round.
    public void StartSelectedLevel()
    {
        Click("MainScreen/Play");
        Wait(3);
        if (IsShown("GameScreen/LevelGuide")) Click("GameScreen/LevelGuide/Close");
        Click("GameScreen/StartMenu/Start");
        Wait(3);
    }

    public void Cheat()
    {
        for (int i = 0; i < 11; i++) Click("MainScreen/CheatSpot");
    }

    public JsonElement Settings()
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "settings.json"))).RootElement;
    }

    public object Static(string type, string member)
    {
        var t = Type(type);
        var field = t.GetField(member);
        return field != null ? field.GetValue(null) : t.GetProperty(member).GetValue(null);
    }

    public void Dispose()
    {
        context.Unload();
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
