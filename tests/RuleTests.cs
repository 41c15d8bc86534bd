/*
 * Tests the game's rules by driving its own scripts. Result rules check the arithmetic of
 * LevelResult, Level and GamePlayerSettings on plain objects, and engine rules do the same for
 * components run through UnityHost frames, with a temporary data folder per test. Smash rules play
 * levels through a Game instance, clicking screen paths and reaching inner types by name and
 * reflection. The first two classes share static state, so they run in one serial collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, through the scripts themselves. These share the scripts' statics in
// this load context, so they run one after another.
[CollectionDefinition("statics", DisableParallelization = true)]
public class StaticsCollection { }

[Collection("statics")]
public class ResultRules
{
    [Fact]
    public void CalculateResultGivesAccuracyAndTheSpawnerGameOverTime()
    {
        // Expects accuracy 3 / (3 + 1) = 75 percent and a spawned count of start plus instantiated
        // bugs, 2 + 3 = 5.
        var result = new LevelResult(0, 0, GameModeType.Standart) { playerHits = 3, playerMissHits = 1, startBugsCount = 2, instantiatedBugsCount = 3 };
        result.CalculateResult(12.5f, false);
        Assert.Equal(75, result.resultAccuracy);
        Assert.Equal(5, result.resultSpawned);
        Assert.Equal("12.50 sec", result.resultTimeString);

        // With no hits and no misses the accuracy stays 0.
        var untouched = new LevelResult(0, 0, GameModeType.Standart);
        untouched.CalculateResult(1, true);
        Assert.Equal(0, untouched.resultAccuracy);

        // In Spawner mode the second flag decides the sign of the time string: true gives "-7.25
        // sec", false gives "20.00 sec".
        var spawner = new LevelResult(0, 4, GameModeType.Spawner);
        spawner.CalculateResult(7.25f, true);
        Assert.Equal("-7.25 sec", spawner.resultTimeString);
        spawner.CalculateResult(20f, false);
        Assert.Equal("20.00 sec", spawner.resultTimeString);
    }

    [Fact]
    public void RefreshProgressKeepsTheBestValues()
    {
        var level = new Level(0, 0, false);
        Assert.False(level.isLevelPlayed());
        // Scores 100 percent accuracy, three kills and 30 s; the second run scores 2 / 4 = 50
        // percent and two kills but a faster 20 s on more bugs.
        var first = new LevelResult(0, 0, GameModeType.Standart) { playerCurrentLifes = 2, killedBugs = 3, playerHits = 3, startBugsCount = 3 };
        first.CalculateResult(30, false);
        level.RefreshProgress(first);
        var second = new LevelResult(0, 0, GameModeType.Standart) { playerCurrentLifes = 1, killedBugs = 2, playerHits = 2, playerMissHits = 2, startBugsCount = 4 };
        second.CalculateResult(20, false);
        level.RefreshProgress(second);
        // Each field keeps the better value: stars, kills and accuracy from the first run, the
        // lower time and the larger spawned count from the second.
        Assert.Equal(2, level.stars);
        Assert.Equal(20, level.time);
        Assert.Equal(3, level.kills);
        Assert.Equal(100, level.accuracy);
        Assert.Equal(4, level.levelSpawned);
        Assert.True(level.isLevelPlayed());
    }

    [Fact]
    public void NextLevelAndUnlockRules()
    {
        // Two levels in story 0 and one in story 1, so the next level after (0, 0) is (0, 1) and
        // after (0, 1) it is (1, 0).
        ApplicationManager.levelsData = new List<GameSceneSettings>
        {
            new GameSceneSettings { storyId = 0, levelId = 0 }, new GameSceneSettings { storyId = 0, levelId = 1 },
            new GameSceneSettings { storyId = 1, levelId = 0 },
        };
        var settings = ApplicationManager.playerSettings = new GamePlayerSettings();
        // No next level is in progress before it is unlocked, and unlocking the same level again
        // returns false.
        Assert.Null(settings.GetNextLevelProgress(0, 0));
        Assert.True(settings.UnlockNextLevel(0, 0));
        Assert.False(settings.UnlockNextLevel(0, 0));
        Assert.Equal(1, settings.GetNextLevelProgress(0, 0).levelId);
        Assert.Equal(1, settings.GetIdOfLastOpenedLevelInStory(0));

        // The last level of a story leads to the first of the next story.
        Assert.True(settings.UnlockNextLevel(0, 1));
        var next = settings.GetNextLevelProgress(0, 1);
        Assert.Equal((1, 0), (next.storyId, next.levelId));
        Assert.Equal(1, settings.playerLastPlayedStory);
        Assert.False(settings.UnlockNextLevel(1, 0));
        // Three entries after two unlocks, so fresh settings begin with one level in progress.
        Assert.Equal(3, settings.playerProgress.Count);
    }

    [Fact]
    public void WeightedRandomPicksByWeight()
    {
        // A fixed seed keeps the counts below repeatable.
        UnityEngine.Random.InitState(7);
        // A zero weight is never picked, so index 1 always wins here and never wins in the next
        // line.
        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(1, ApplicationManager.GetWeightedRandom(new[] { 0, 100 })));
        Assert.All(Enumerable.Range(0, 50), i => Assert.NotEqual(1, ApplicationManager.GetWeightedRandom(new[] { 50, 0, 50 })));
        int ones = Enumerable.Range(0, 2000).Count(i => ApplicationManager.GetWeightedRandom(new[] { 30, 70 }) == 1);
        // With weights 30 and 70, index 1 is expected about 1400 times in 2000, allowed between 65
        // and 75 percent.
        Assert.InRange(ones, 1300, 1500);
    }
}

[Collection("statics")]
public class EngineRules : IDisposable
{
    /// <summary>
    /// Collects everything the host writes, so tests can look for ad and store calls in the text.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own data folder and a
    /// freshly opened scene with ApplicationManager.
    /// </summary>
    public EngineRules()
    {
        UnityHost.Output = log;
        UnityHost.DataFolder = Path.Combine(Path.GetTempPath(), "bugsmasher-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(UnityHost.DataFolder, "StreamingAssets", "Android"));
        UnityHost.OpenScene(() => new GameObject("ApplicationManager", typeof(ApplicationManager)));
        // One frame lets the manager start before a test uses it.
        UnityHost.Frame();
    }

    public void Dispose()
    {
        // An empty scene drops the objects of the test before its folder is deleted.
        UnityHost.OpenScene(() => { });
        Directory.Delete(UnityHost.DataFolder, true);
    }

    [Fact]
    public void TimerCountsDownOnlyWhileRunning()
    {
        int ended = 0;
        var timer = new GameObject("Timer", typeof(TimerCounter)).GetComponent<TimerCounter>();
        // A 2 s timer; nothing counts until StartTimer, so the first half second leaves it at 0.
        timer.Init(2, () => ended++);
        UnityHost.Run(0.5f);
        Assert.Equal(0, timer.currentPlayerTime);
        timer.StartTimer();
        UnityHost.Run(1);
        // The bounds allow for the frame step of the host.
        Assert.InRange(timer.currentPlayerTime, 0.95f, 1.05f);
        timer.SetPause(true);
        UnityHost.Run(1);
        // While paused the remaining time stays near 2 - 1 = 1.
        Assert.InRange(timer.currentTime, 0.95f, 1.05f);
        timer.SetPause(false);
        UnityHost.Run(2);
        Assert.Equal(1, ended);
        // After the end the callback has run once, elapsed time stops at exactly 2 and remaining
        // time at 0.
        Assert.Equal(2, timer.currentPlayerTime);
        Assert.Equal(0, timer.currentTime);
    }

    [Fact]
    public void BundlesLoadByNameOrAllAndNotWhenUnlisted()
    {
        string folder = Path.Combine(Application.streamingAssetsPath, "Android");
        // Lists one bundle in the index file and gives it two sprites, so a load by name and a
        // load of all can be told apart.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Android.json"), JsonHelper.SetBundleData(new[] { new BundleData(0, "Android/storyart", "storyart") }));
        UnityHost.RegisterBundle(Path.Combine(folder, "storyart"), new Sprite { name = "a" }, new Sprite { name = "a_ic" });
        BundleManager.LoadBundlesList(() => { });
        UnityHost.Run(0.1f);
        // The unlisted result starts as a list, so a null afterwards shows its callback ran and
        // was handed null.
        List<Sprite> named = null, all = null, unlisted = new List<Sprite>();
        BundleManager.LoadAssets<Sprite>(BundlesNames.storyart, s => named = s, "a_ic");
        BundleManager.LoadAssets<Sprite>(BundlesNames.storyart, s => all = s, null);
        BundleManager.LoadAssets<Sprite>(BundlesNames.sounds, s => unlisted = s);
        UnityHost.Run(0.1f);
        Assert.Equal(new[] { "a_ic" }, named.Select(s => s.name));
        Assert.Equal(2, all.Count);
        Assert.Null(unlisted);
    }

    [Fact]
    public void SettingsStartAfreshWithoutASavedFile()
    {
        // No settings file exists in the fresh folder.
        Assert.Null(ResourceManager.LoadData(ResourceManager.settingsPath()));
        ApplicationManager.playerSettings = null;
        ApplicationManager.LoadSettings();
        // Settings loaded from nothing start with 3 gold.
        Assert.Equal(3, ApplicationManager.GetPlayerGold());
        ApplicationManager.playerSettings.playerGold = 42;
        ApplicationManager.playerSettings.playerProgress.Add(new Level(0, 1, false));
        ApplicationManager.SaveSettings();
        var loaded = ResourceManager.LoadData(ResourceManager.settingsPath());
        Assert.Equal(42, loaded.playerGold);
        // One default level plus the one added, read back from the saved file.
        Assert.Equal(2, loaded.playerProgress.Count);
    }

    [Fact]
    public void InterstitialsFollowTheWinAndLossRates()
    {
        new GameObject("AdsManager", typeof(AdsManager));
        UnityHost.Frame();
        // Counts ad openings by splitting the log on the marker.
        int Shown() => log.ToString().Split("HandleAdOpened").Length - 1;
        // With a rate of 2 the first win shows nothing and the second shows one ad.
        AdsManager.unityRemoteShowIntersitialAfterLevelWinRate = 2;
        AdsManager.IncreaseWins();
        AdsManager.ShowIntersitialLevelWin();
        Assert.Equal(0, Shown());
        AdsManager.IncreaseWins();
        AdsManager.ShowIntersitialLevelWin();
        Assert.Equal(1, Shown());
        AdsManager.IncreaseLoses();
        AdsManager.ShowIntersitialLevelLose();
        Assert.Equal(1, Shown());
        // Even with a rate of 1 no ad shows while interstitials are disabled; the flag is set back
        // afterwards because it is static and other tests share it.
        AdsManager.unityRemoteShowIntersitialAfterLevelLoseRate = 1;
        AdsManager.isIntersitialAdsEnabled = false;
        AdsManager.IncreaseLoses();
        AdsManager.ShowIntersitialLevelLose();
        Assert.Equal(1, Shown());
        AdsManager.isIntersitialAdsEnabled = true;
    }

    [Fact]
    public void RateUsOpensTheStoreFromThreeStars()
    {
        ApplicationManager.playerSettings = new GamePlayerSettings();
        var rate = new GameObject("RateUs", typeof(RateUs)).GetComponent<RateUs>();
        rate.starStrip = new GameObject("Stars", typeof(StarsStrip)).GetComponent<StarsStrip>();
        rate.ratePanel = new GameObject("Panel", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        rate.txThanks = new GameObject("Thanks", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        // Two stars log a bad rating instead of opening the store, fade in the thanks within 2 s
        // and turn off the rate window for later Show calls.
        rate.starStrip.starSelected = 2;
        rate.Rate();
        UnityHost.Run(2);
        Assert.Contains("Bad: 2", log.ToString());
        Assert.DoesNotContain("OpenAppRatingPage", log.ToString());
        Assert.Equal(1, rate.txThanks.alpha, 1);
        Assert.False(ApplicationManager.playerSettings.showRateWindow);
        rate.Show();
        Assert.False(rate.gameObject.activeSelf);

        ApplicationManager.playerSettings.showRateWindow = true;
        rate.Show();
        rate.starStrip.starSelected = 3;
        rate.Rate();
        // Three stars open the store page for the app's identifier and hide the window.
        Assert.Contains("OpenAppRatingPage(market://details?id=" + Application.identifier + ")", log.ToString());
        Assert.False(rate.gameObject.activeSelf);
    }
}

// The smashers and the boss, on the levels the host builds.
public class SmashRules
{
    /// <summary>
    /// Path prefix of the start menu that the clicks below share.
    /// </summary>
    const string Menu = "GameScreen/StartMenu/";

    /// <summary>
    /// Finds a bug by name among the children of the scene manager's bug layer and returns its
    /// Beetlz component, or null if none has that name; dynamic stands in for the game types, which
    /// are reached only by name.
    /// </summary>
    static dynamic Bug(Game game, string name)
    {
        dynamic bugs = ((dynamic)game.Static("GameSceneManager", "instance")).layerBugs;
        for (int i = 0; i < bugs.childCount; i++)
        {
            if (bugs.GetChild(i).name == name) return bugs.GetChild(i).gameObject.GetComponent(game.Type("Beetlz"));
        }
        return null;
    }

    /// <summary>
    /// Opens level 1 of story 0 with all progress filled, steps the smasher choice right the given
    /// number of times and buys it only if it moved, then starts and waits out the intro.
    /// </summary>
    static void StartWithSmasher(Game game, int turns)
    {
        game.FillProgress();
        game.Click("MainScreen/Roulette/Viewport/Content/StoryBlock0/Level1/Number");
        game.Click("MainScreen/Roulette/Viewport/Content/StoryBlock0/Level1/Number");
        game.Wait(3);
        for (int i = 0; i < turns; i++) game.Click(Menu + "Tools/Smashers/Right");
        if (turns > 0) game.Click(Menu + "Tools/Smashers/Buy");
        game.Click(Menu + "Start");
        game.Wait(3);
    }

    static void SmashOnce(Game game, string name)
    {
        var bug = game.Bugs().First(b => b.name == name);
        game.Smash(bug.x, bug.y);
    }

    /// <summary>
    /// With the standard smasher a three-life armored bug keeps 2 lives; one step right kills it
    /// with one smash.
    /// </summary>
    [Theory]
    [InlineData(0, 2)]
    [InlineData(1, 0)]
    public void MetallicSmasherKillsAnArmoredBugAtOnce(int turns, int lifesLeft)
    {
        using var game = new Game();
        StartWithSmasher(game, turns);
        Bug(game, "Armored").SetLifes(3);
        SmashOnce(game, "Armored");
        Assert.Equal(lifesLeft > 0, game.Bugs().Any(b => b.name == "Armored"));
        if (lifesLeft > 0) Assert.Equal(lifesLeft, (int)Bug(game, "Armored").Lifes);
    }

    [Fact]
    public void SlipperLeavesNoSmokeFromAnInfectedBug()
    {
        using var game = new Game();
        // Two steps right select the smasher whose kill leaves a wreck in the tray but no infected
        // smoke.
        StartWithSmasher(game, 2);
        SmashOnce(game, "Infected");
        Assert.DoesNotContain(game.Bugs(), b => b.name == "Infected");
        Assert.True(game.IsShown("GameSceneManager(Clone)/Tray/BugWreck(Clone)"));
        Assert.False(game.IsShown("GameSceneManager(Clone)/Tray/InfectedSmoke(Clone)"));
    }

    [Fact]
    public void BossIsHurtOnlyWhileItsShieldIsDown()
    {
        using var game = new Game();
        game.FillProgress();
        game.OpenBossLevel();
        game.Click("GameScreen/LevelGuide/Close");
        game.Click(Menu + "Start");
        game.Wait(3);
        dynamic boss = Bug(game, "Terminator");
        var type = game.Type("BeetlzTerminator");
        var addDamage = type.GetMethod("AddDamage");
        // Reads the private isInvulnerable field declared on Beetlz to see whether the boss shield
        // is up.
        bool Invulnerable() => (bool)game.Type("Beetlz").GetField("isInvulnerable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(boss);
        void Hit() => addDamage.Invoke(boss, new object[] { false });

        // Shielded: no damage, and the shield breaks a standard smasher.
        var at = game.Bugs().First(b => b.name == "Terminator");
        game.Smash(at.x, at.y);
        Assert.Equal(3, (int)boss.Lifes);
        // A smash on the shielded boss leaves its 3 lives and shows the standard smasher in its
        // second state.
        Assert.True(game.IsShown("GameScreen/TouchField/Standart/State2"));

        // Waits in 0.1 s steps, at most 1000 times, until the shield drops.
        for (int i = 0; i < 1000 && Invulnerable(); i++) game.Wait(0.1f);
        Hit();
        Hit();
        // Two direct hits take only one life.
        Assert.Equal(2, (int)boss.Lifes);

        boss.SetLifes(1);
        game.Wait(2);
        for (int i = 0; i < 1000 && Invulnerable(); i++) game.Wait(0.1f);
        Hit();
        // The last hit raises the shield again, and the level still ends in victory within 10 s.
        Assert.True(Invulnerable());
        Assert.True(game.WaitForFinish(10));
        Assert.Equal("Victory!", game.Text("GameScreen/LevelOverMessage"));
    }
}
