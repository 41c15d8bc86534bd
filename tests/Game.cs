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
    readonly bool ownsData;
    public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "bugsmasher-tests", Guid.NewGuid().ToString("N"));

    public Game(int seed = 1, string remoteSettings = null, string dataFolder = null)
    {
        ownsData = dataFolder == null;
        DataFolder = dataFolder ?? DataFolder;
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
            .Select(l => Regex.Match(l, @"^GameSceneManager\(Clone\)/Bugs/([\w()]+)  @(-?\d+) (-?\d+)$"))
            .Where(m => m.Success)
            .Select(m => (m.Groups[1].Value, float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value)))
            .ToList();
    }

    public string Smash(float x, float y)
    {
        return Do(string.Format(CultureInfo.InvariantCulture, "click GameScreen/TouchField {0} {1}", x, y));
    }

    // Taps each bug on the field in turn until none is left.
    public void SmashAll(int rounds = 10)
    {
        for (int i = 0; i < rounds; i++)
        {
            var bugs = Bugs();
            if (bugs.Count == 0) return;
            foreach (var bug in bugs) Smash(bug.x, bug.y);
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

    // The cheat panel's Fill progress: every level open, 100 gold.
    public void FillProgress()
    {
        Cheat();
        Click("MainScreen/CheatPanel/FillProgress");
        Wait(4);
    }

    // A world object's screen position, as show prints it.
    public (float x, float y) Position(string path)
    {
        var match = Regex.Match(Show(path).First(), @"@(-?\d+) (-?\d+)$");
        return (float.Parse(match.Groups[1].Value), float.Parse(match.Groups[2].Value));
    }

    // Waits until the finish menu shows, smashing the bugs on the way when asked to.
    public bool WaitForFinish(float seconds, bool smash = false)
    {
        for (float t = 0; t < seconds; t += 0.5f)
        {
            if (IsShown("GameScreen/FinishMenu")) return true;
            if (smash) SmashAll();
            Wait(0.5f);
        }
        return IsShown("GameScreen/FinishMenu");
    }

    // From the main menu, with every level open: the boss story, its level selected and opened.
    public void OpenBossLevel()
    {
        Do("click MainScreen/Roulette 10 640");
        Wait(1);
        Click("MainScreen/Roulette/Viewport/Content/StoryBlock2/LevelBoss/Number");
        Click("MainScreen/Roulette/Viewport/Content/StoryBlock2/LevelBoss/Number");
        Wait(3);
    }

    // From the main menu, with every level open: the boss level with the metallic smasher,
    // tapping the boss and the bugs until the round ends.
    public void PlayBossLevel()
    {
        OpenBossLevel();
        Click("GameScreen/LevelGuide/Close");
        Click("GameScreen/StartMenu/Tools/Smashers/Right");
        Click("GameScreen/StartMenu/Tools/Smashers/Buy");
        Click("GameScreen/StartMenu/Start");
        Wait(3);
        for (int i = 0; i < 600 && !IsShown("GameScreen/FinishMenu"); i++)
        {
            foreach (var bug in Bugs().OrderBy(b => b.name != "Terminator").Take(3)) Smash(bug.x, bug.y);
            Wait(0.2f);
        }
    }

    public object Call(string type, string method, params object[] args)
    {
        return Type(type).GetMethod(method).Invoke(null, args);
    }

    // A test's own purchase: the store stand-in never pays, so this calls IAPManager.ProcessPurchase.
    public void Pay(string productId)
    {
        var product = Call("IAPManager", "GetProduct", productId);
        var purchase = Activator.CreateInstance(Type("UnityEngine.Purchasing.PurchaseEventArgs"), product);
        var iap = Static("IAPManager", "instance");
        iap.GetType().GetMethod("ProcessPurchase").Invoke(iap, new[] { purchase });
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
        if (!ownsData) return;
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
