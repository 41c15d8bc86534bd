/*
 * Drives the game through a console host, one xUnit fact per player task, and checks what shows on
 * screen, what the saved settings hold and what lands in the host log. Each test builds its own
 * Game, acts on it only through clicks, key presses, timed waits and a few helpers (smashing,
 * paying, filling progress), then reads results back by scene path, by static member or through
 * reflection. Waits advance game time, so each assertion only holds after the wait that comes
 * before it. Tests that check saving open a second Game on the first one's DataFolder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// One test for each job of ../shared/JOBS.md, played through the console host as a player would.
public class JobTests
{
    /// <summary>
    /// Path prefix for the level blocks of the first story in the roulette; tests append
    /// "LevelN/Number" or "LevelN/Picture" to reach one level.
    /// </summary>
    const string Block0 = "MainScreen/Roulette/Viewport/Content/StoryBlock0/";
    /// <summary>
    /// Path prefix for the start menu that opens before a round; its head panel, tools and bugs bar
    /// all hang under it.
    /// </summary>
    const string Menu = "GameScreen/StartMenu/";

    /// <summary>
    /// Starts whatever level is selected (level 1 on a fresh save), smashes every bug and requires
    /// the finish menu within 5 seconds, so callers can click the Victory buttons straight after.
    /// </summary>
    static void WinFirstLevel(Game game)
    {
        game.StartSelectedLevel();
        game.SmashAll();
        Assert.True(game.WaitForFinish(5));
    }

    [Fact]
    public void StartTheGame()
    {
        // Each test owns a fresh Game and disposes it when the test ends, so no state carries
        // between facts unless a DataFolder is passed on.
        using var game = new Game();
        Assert.Equal("1", game.Text("MainScreen/StoryNumber"));
        Assert.Equal("Story 1", game.Text("MainScreen/StoryName"));
        Assert.Equal("3", game.Text("MainScreen/Gold"));
        Assert.False(game.IsShown("Canvas/LogoScreen"));
        Assert.False(game.IsShown("LoadingScreen"));
        // The gold on screen must match the saved playerGold, read from the settings as JSON.
        Assert.Equal(3, game.Settings().GetProperty("playerGold").GetInt32());
        dynamic audio = game.Static("AudioManager", "instance");
        Assert.Equal("MainMenuMusic", (string)audio.musicSource.clip.name);
        Assert.True((bool)audio.musicSource.isPlaying);
        // The host collects exceptions thrown inside the game in a static list; an empty list
        // means startup ran without any.
        Assert.Empty((System.Collections.IList)game.Static("UnityEngine.UnityHost", "Exceptions"));
    }

    [Fact]
    public void BrowseTheStories()
    {
        using var game = new Game();
        Assert.True(game.IsShown("MainScreen/GalleryButton/Picture1/Image"));
        WinFirstLevel(game);
        game.Click("GameScreen/FinishMenu/Victory/Menu");
        // Four seconds covers the move from the finish menu back to the main screen before the
        // roulette is clicked.
        game.Wait(4);
        game.Click(Block0 + "Level1/Number");
        game.Wait(1);
        // Picking a level hides the bottom-panel logo; PickAndOpenALevel shows it is visible
        // before a level is picked.
        Assert.False(game.IsShown("MainScreen/BottomPanel/Logo"));
        // A click at x 700 turns the roulette to the next story and one at x 10 to the previous
        // one; each needs a second to settle.
        game.Do("click MainScreen/Roulette 700 640");
        game.Wait(1);
        Assert.Equal("2", game.Text("MainScreen/StoryNumber"));
        Assert.Equal("Story 2", game.Text("MainScreen/StoryName"));
        Assert.True(game.IsShown("MainScreen/BottomPanel/Logo"));
        Assert.False(game.IsShown("MainScreen/GalleryButton/Picture1/Image"));
        game.Do("click MainScreen/Roulette 10 640");
        game.Wait(1);
        game.Do("click MainScreen/Roulette 10 640");
        game.Wait(1);
        // The roulette wraps: from story 2, two turns back go to 1 and then to 22, the last of the
        // 22 stories.
        Assert.Equal("22", game.Text("MainScreen/StoryNumber"));
        Assert.True(game.IsShown("MainScreen/GalleryButton/Picture2"));
        Assert.False(game.IsShown("MainScreen/GalleryButton/Picture3"));
    }

    [Fact]
    public void PickAndOpenALevel()
    {
        using var game = new Game();
        WinFirstLevel(game);
        game.Click("GameScreen/FinishMenu/Victory/Menu");
        game.Wait(4);
        Assert.True(game.IsShown("MainScreen/BottomPanel/Logo"));
        game.Click(Block0 + "Level1/Number");
        game.Wait(1);
        // With level 1 picked, the bottom panel shows its kill record from the win, 3 of 3.
        Assert.Equal("3/3", game.Text("MainScreen/BottomPanel/Stats/Kills"));
        game.Click(Block0 + "Level3/Number");
        // Level 3 is still locked after only one win, so clicking it leaves currentLevelId at 0,
        // the first level.
        Assert.Equal(0, (int)game.Static("ApplicationManager", "currentLevelId"));
        // Clicking the level that is already picked opens its start menu after the wait.
        game.Click(Block0 + "Level1/Number");
        game.Wait(3);
        Assert.Equal("LEVEL 1", game.Text(Menu + "HeadPanel/LevelNumber"));
    }

    [Fact]
    public void LookAtTheStoryPictures()
    {
        using var game = new Game();
        game.Click(Block0 + "Level1/Picture");
        game.Wait(1);
        // The expected text holds a backslash and an n, not a line break, because "\\n" in C# is
        // two characters.
        Assert.Equal("1.Story 1\\nLEVEL 1", game.Text("MainScreen/LevelGuide/Title"));
        game.Do("key Escape");
        game.Wait(1);
        Assert.False(game.IsShown("MainScreen/LevelGuide"));
        game.Click("MainScreen/GalleryButton");
        Assert.True(game.IsShown("MainScreen/Gallery/Picture1/Image"));
        Assert.False(game.IsShown("MainScreen/Gallery/Picture2/Image"));
        // Before the game is finished, the end picture does not open the level guide; after the
        // boss win below it does, with the story 22 boss title.
        game.Click("MainScreen/Gallery/EndPicture/Image");
        game.Wait(1);
        Assert.False(game.IsShown("MainScreen/LevelGuide"));
        game.Click("MainScreen/Gallery/Picture1/Image");
        game.Wait(1);
        Assert.True(game.IsShown("MainScreen/LevelGuide"));
        // One Escape closes the guide and the second closes the gallery before progress is filled.
        game.Do("key Escape");
        game.Do("key Escape");
        game.FillProgress();
        game.PlayBossLevel();
        game.Click("GameScreen/FinishMenu/Victory/Menu");
        game.Wait(4);
        game.Click("MainScreen/GalleryButton");
        game.Click("MainScreen/Gallery/EndPicture/Image");
        game.Wait(1);
        Assert.Equal("22.Story 22\\n<color=red>BOSS!!!</color>", game.Text("MainScreen/LevelGuide/Title"));
    }

    [Fact]
    public void MusicAndSoundOnOff()
    {
        using var game = new Game();
        game.Click("MainScreen/Music");
        game.Click("MainScreen/Sound");
        Assert.True(game.Settings().GetProperty("isMusicMute").GetBoolean());
        Assert.True(game.Settings().GetProperty("isSoundMute").GetBoolean());
        // A second Game on the same data folder reloads the saved mute flags into AudioManager's
        // statics, so the switches survive a restart.
        using (var again = new Game(dataFolder: game.DataFolder))
        {
            Assert.True((bool)again.Static("AudioManager", "isMusicMute"));
            Assert.True((bool)again.Static("AudioManager", "isSoundMute"));
        }
        // Sounds can only be counted during a round, where taps on the touch field make them.
        game.StartSelectedLevel();
        // Sounds that overlap the four sources get more sources, which later sounds reuse.
        int Sources()
        {
            for (int i = 0; i < 6; i++) game.Do("click GameScreen/TouchField 360 60");
            game.Wait(2);
            return game.Show("AudioManager/Sounds").Length;
        }
        // The first call grows the pool past four sources; the second round of six taps must fit
        // in the sources already made, so equal counts show they are reused rather than added.
        Assert.Equal(Sources(), Sources());
        game.Do("key Escape");
        // Escape opens the pause menu; unmuting there updates both the live static flag and the
        // saved setting.
        game.Click("GameScreen/PauseMenu/Music");
        Assert.False((bool)game.Static("AudioManager", "isMusicMute"));
        Assert.False(game.Settings().GetProperty("isMusicMute").GetBoolean());
    }

    [Fact]
    public void BackWithEscape()
    {
        using var game = new Game();
        game.Click("MainScreen/HowToPlayButton");
        game.Do("key Escape");
        Assert.False(game.IsShown("MainScreen/HowToPlay"));
        Assert.False(game.IsShown("MainScreen/ExitWindow"));
        // With no window open, Escape opens the exit window; a second Escape closes it and a third
        // opens it again before Exit is clicked.
        game.Do("key Escape");
        Assert.True(game.IsShown("MainScreen/ExitWindow"));
        game.Do("key Escape");
        Assert.False(game.IsShown("MainScreen/ExitWindow"));
        game.Do("key Escape");
        game.Click("MainScreen/ExitWindow/Exit");
        // Quit reports that the game asked to close instead of the process ending.
        Assert.True(game.Quit);
    }

    [Fact]
    public void CheatPanel()
    {
        using var game = new Game();
        // Ten clicks on the hidden spot are not enough; the panel only opens on the eleventh.
        for (int i = 0; i < 10; i++) game.Click("MainScreen/CheatSpot");
        Assert.False(game.IsShown("MainScreen/CheatPanel"));
        game.Click("MainScreen/CheatSpot");
        game.Click("MainScreen/CheatPanel/FillProgress");
        game.Wait(4);
        // Filling progress sets gold to 100 and writes 106 progress entries; clearing it brings
        // gold back to 3 and leaves a single entry.
        Assert.Equal("100", game.Text("MainScreen/Gold"));
        Assert.Equal(106, game.Settings().GetProperty("playerProgress").GetArrayLength());
        game.Cheat();
        game.Click("MainScreen/CheatPanel/ClearProgress");
        game.Wait(4);
        Assert.Equal("3", game.Text("MainScreen/Gold"));
        Assert.Equal(1, game.Settings().GetProperty("playerProgress").GetArrayLength());
        Assert.True(game.Settings().GetProperty("isSoundMute").GetBoolean());
    }

    [Fact]
    public void HowToPlay()
    {
        using var game = new Game();
        game.Click("MainScreen/HowToPlayButton");
        Assert.True(game.IsShown("MainScreen/HowToPlay"));
        // Opening the guide from the main screen writes an analytics event line to the host log.
        Assert.Contains("Amplitude: HowToPlayMenuOpen", game.Log);
        game.Click("MainScreen/HowToPlay/Close");
        Assert.False(game.IsShown("MainScreen/HowToPlay"));
        game.Click("MainScreen/Play");
        game.Wait(3);
        // The start menu has its own How to Play button, which opens a separate window under
        // GameScreen.
        game.Click(Menu + "HowToPlayButton");
        Assert.True(game.IsShown("GameScreen/HowToPlay"));
    }

    [Fact]
    public void Credits()
    {
        using var game = new Game();
        game.FillProgress();
        game.PlayBossLevel();
        // Finish, which Victory offers after the boss level, returns to the main screen with the
        // authors window open.
        game.Click("GameScreen/FinishMenu/Victory/Finish");
        game.Wait(4);
        Assert.True(game.IsShown("MainScreen/Authors"));
    }

    [Fact]
    public void LevelBriefing()
    {
        using var game = new Game();
        game.Click("MainScreen/Play");
        game.Wait(3);
        // The first time a level opens, its guide is shown over the start menu with the story and
        // level title.
        Assert.Equal("1.Story 1\\nLEVEL 1", game.Text("GameScreen/LevelGuide/Title"));
        game.Click("GameScreen/LevelGuide/Close");
        Assert.Equal("1.Story 1", game.Text(Menu + "HeadPanel/StoryName"));
        Assert.Equal("LEVEL 1", game.Text(Menu + "HeadPanel/LevelNumber"));
        Assert.Equal("Smash'em all !", game.Text(Menu + "Message"));
        Assert.Equal("3", game.Text(Menu + "HeadPanel/Coins/Gold"));
        // The bugs bar lists each kind in the level with its count; kinds not in the level, such
        // as Turbo here, are hidden.
        Assert.Equal("1", game.Text(Menu + "BugsBar/Armored/Count"));
        Assert.False(game.IsShown(Menu + "BugsBar/Turbo"));
        Assert.False(game.IsShown(Menu + "Hint"));
        // The hint stays hidden at first and appears only after about five more seconds on the
        // start menu.
        game.Wait(5);
        Assert.True(game.IsShown(Menu + "Hint"));
        game.Do("key Escape");
        game.Wait(4);
        game.Click("MainScreen/Play");
        game.Wait(3);
        // Opening level 1 a second time skips the guide, which is only shown on the first visit.
        Assert.False(game.IsShown("GameScreen/LevelGuide"));
        game.Do("key Escape");
        game.Wait(4);
        game.FillProgress();
        game.OpenBossLevel();
        Assert.Equal("<color=red>BOSS!!!</color>", game.Text(Menu + "HeadPanel/LevelNumber"));
        // The boss level shows "∞" for its boss and brown bugs instead of a number.
        Assert.Equal("∞", game.Text(Menu + "BugsBar/Terminator/Count"));
        Assert.Equal("∞", game.Text(Menu + "BugsBar/Brown/Count"));
    }

    [Fact]
    public void ChooseASmasher()
    {
        using var game = new Game();
        game.Click("MainScreen/Play");
        game.Wait(3);
        game.Click(Menu + "Tools/Smashers/Right");
        Assert.True(game.IsShown(Menu + "Tools/Smashers/Metallic"));
        Assert.False(game.IsShown(Menu + "Tools/Smashers/Standart"));
        Assert.Equal("5", game.Text(Menu + "Tools/Smashers/Price"));
        Assert.True(game.IsShown(Menu + "Tools/Smashers/Buy"));
        game.Click(Menu + "Tools/Smashers/Left");
        Assert.True(game.IsShown(Menu + "Tools/Smashers/Standart"));
        Assert.False(game.IsShown(Menu + "Tools/Smashers/Buy"));
        Assert.True(game.IsShown(Menu + "Tools/Smashers/Spiral"));
        // Paying for the 5-coin pack lets Metallic be bought; moving back left then selects
        // Standart again.
        game.Pay("5btc");
        game.Click(Menu + "Tools/Smashers/Right");
        game.Click(Menu + "Tools/Smashers/Buy");
        game.Click(Menu + "Tools/Smashers/Left");
        game.Click("GameScreen/LevelGuide/Close");
        game.Click(Menu + "Start");
        game.Wait(1);
        // The touch field shows the smasher selected when Start is clicked, not the last one
        // bought.
        Assert.True(game.IsShown("GameScreen/TouchField/Standart"));
        Assert.False(game.IsShown("GameScreen/TouchField/Metallic"));
    }

    [Fact]
    public void BuyWithGold()
    {
        using var game = new Game();
        game.Click("MainScreen/Play");
        game.Wait(3);
        game.Click(Menu + "Tools/Life/Buy");
        // Life costs 1 coin (3 to 2) and Poison 2 (2 to 0), so Metallic at 5 coins can no longer
        // be paid.
        Assert.Equal("2", game.Text(Menu + "HeadPanel/Coins/Gold"));
        Assert.True(game.IsShown(Menu + "Tools/Life/Taken"));
        Assert.False(game.IsShown(Menu + "Tools/Life/Buy"));
        game.Click(Menu + "Tools/Poison/Buy");
        Assert.Equal("0", game.Text(Menu + "HeadPanel/Coins/Gold"));
        game.Click(Menu + "Tools/Smashers/Right");
        game.Click(Menu + "Tools/Smashers/Buy");
        // Without enough gold, buying a smasher opens both its buy window and the ask to buy
        // coins.
        Assert.True(game.IsShown("GameScreen/BuyItem/Metallic"));
        Assert.True(game.IsShown("GameScreen/BuyCoinsAsk"));
        // Spending is saved at once: gold 0 and the bought life flag are already in the settings.
        Assert.Equal(0, game.Settings().GetProperty("playerGold").GetInt32());
        Assert.True(game.Settings().GetProperty("AdvancedLife").GetBoolean());
        game.Click("GameScreen/BuyCoinsAsk/No");
        game.Pay("5btc");
        // After the 5-coin pack, the buy window takes the 5 coins, so gold goes 0 + 5 − 5 = 0 and
        // the window closes.
        game.Click("GameScreen/BuyItem/Metallic/Buy");
        Assert.False(game.IsShown("GameScreen/BuyItem"));
        Assert.Equal("0", game.Text(Menu + "HeadPanel/Coins/Gold"));
        // The second shopSmashers entry becomes 1 once Metallic is bought.
        Assert.Equal(1, game.Settings().GetProperty("shopSmashers")[1].GetInt32());
    }

    [Fact]
    public void BuyCoinsAndRemoveAds()
    {
        // Remote settings are passed as JSON when the game is built.
        using var game = new Game(remoteSettings: "{\"show_ads_after_level_win\": 2}");
        game.Click("MainScreen/Play");
        game.Wait(3);
        game.Click(Menu + "HeadPanel/Coins/BuyCoinsButton");
        Assert.Equal("5", game.Text("GameScreen/BuyCoins/Pack1/Reward"));
        Assert.Equal("Buy", game.Text("GameScreen/BuyCoins/Pack1/Price"));
        game.Click("GameScreen/BuyCoins/Pack1/Buy");
        // Store purchases fail until Pay is called, so the first Buy only logs a failure and gold
        // stays 3.
        Assert.Contains("OnPurchaseFailed: FAIL. Product: '5btc'", game.Log);
        Assert.Equal("3", game.Text(Menu + "HeadPanel/Coins/Gold"));
        game.Pay("5btc");
        // Paying the 5-coin product adds to the 3 starting coins: 3 + 5 = 8.
        Assert.Equal(8, game.Settings().GetProperty("playerGold").GetInt32());
        game.Click("GameScreen/BuyCoins/Close");
        game.Click(Menu + "NoAds");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'noads'", game.Log);
        // The failed no-ads purchase leaves interstitial ads on.
        Assert.True((bool)game.Static("AdsManager", "isIntersitialAdsEnabled"));
    }

    [Fact]
    public void StartTheRound()
    {
        using var game = new Game();
        game.Click("MainScreen/Play");
        game.Wait(3);
        game.Click("GameScreen/LevelGuide/Close");
        game.Click(Menu + "Tools/Life/Buy");
        game.Click(Menu + "Tools/Poison/Buy");
        game.Click(Menu + "Start");
        game.Wait(4);
        Assert.False(game.IsShown(Menu));
        // With Life bought the lives bar holds four heart clones, one more than the three lives
        // WinALevel logs for a round without it.
        Assert.Equal(4, game.Show("GameScreen/PlayerLifesBar").Count(l => l.EndsWith("Heart(Clone)")));
        // The start event carries zero-based story and level numbers, while LevelEndVictory in
        // WinALevel logs them from 1.
        Assert.Contains("Amplitude: LevelStart {storyNumber: 0, levelNumber: 0}", game.Log);
        Assert.True((bool)game.Call("GameSceneManager", "GetRoundState"));
        var before = game.Bugs();
        game.Wait(0.5f);
        // xUnit compares the two snapshots item by item, so any bug that moved in half a second
        // makes them differ.
        Assert.NotEqual(before, game.Bugs());
        // Poisoned, the bugs run at half speed: under 45 pixels (0.65 units) in 0.5 s.
        Assert.All(game.Bugs().Join(before, b => b.name, b => b.name, (a, b) => Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y))), moved => Assert.InRange(moved, 0, 45));
        dynamic audio = game.Static("AudioManager", "instance");
        Assert.Equal("GameMusic", (string)audio.musicSource.clip.name);
    }

    [Fact]
    public void Smash()
    {
        using var game = new Game();
        game.FillProgress();
        // Level 3 is only open after FillProgress, and it has an electric button among its
        // obstacles.
        game.Click(Block0 + "Level3/Number");
        game.StartSelectedLevel();
        var button = game.Position("GameSceneManager(Clone)/Obstacles/ElectricButton");
        // Smashing the button changes the Standart smasher to its State2 look.
        game.Smash(button.x, button.y);
        Assert.True(game.IsShown("GameScreen/TouchField/Standart/State2"));
        foreach (var type in new[] { "Brown", "Infected", "Armored" })
        {
            // Each kind gets at most 20 smashes, each aimed at the current position of the first
            // bug of that kind, so a bug that takes several hits or moves is chased until gone.
            for (int i = 0; i < 20 && game.Bugs().Any(b => b.name == type); i++)
            {
                var bug = game.Bugs().First(b => b.name == type);
                game.Smash(bug.x, bug.y);
            }
            Assert.DoesNotContain(game.Bugs(), b => b.name == type);
        }
        // Smashed bugs leave a wreck in the tray and infected ones also leave smoke.
        Assert.True(game.IsShown("GameSceneManager(Clone)/Tray/BugWreck(Clone)"));
        Assert.True(game.IsShown("GameSceneManager(Clone)/Tray/InfectedSmoke(Clone)"));
        Assert.True(game.WaitForFinish(5));
        // Accuracy is asserted to fall short of 100% here, while WinALevel's three plain smashes
        // reach it.
        Assert.NotEqual("100%", game.Text("GameScreen/FinishMenu/Victory/Accuracy"));
    }

    [Fact]
    public void BugsRun()
    {
        using var game = new Game();
        game.StartSelectedLevel();
        bool signShown = false, backwards = false;
        var gsm = game.Static("GameSceneManager", "instance");
        // The bug list is a private instance field, so it is read through reflection on the
        // running GameSceneManager.
        var bugs = (IEnumerable)gsm.GetType().GetField("bugs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gsm);
        var rigidbody = game.Type("UnityEngine.Rigidbody2D");
        // Up to 3000 steps of 0.02 s, about 60 s of game time, stop early once the finish menu
        // shows; no bug is smashed, so the round runs until lives are gone.
        for (int i = 0; i < 3000 && !game.IsShown("GameScreen/FinishMenu"); i++)
        {
            // The attention sign only has to appear in at least one step during the run.
            signShown |= game.IsShown("GameSceneManager(Clone)/Tray/AttentionSign(Clone)");
            // A bug steering round an obstacle slows down, but runs on along its heading.
            var headings = bugs.Cast<dynamic>().Select(b => (body: b.GetComponent(rigidbody), up: b.transform.up)).ToList();
            game.Wait(0.02f);
            // Headings are taken before the step and velocities read after it; a dot product of
            // velocity and facing below −1e−4 means motion against the heading, the small margin
            // allowing for float noise.
            backwards |= headings.Any(h => h.body.velocity.x * h.up.x + h.body.velocity.y * h.up.y < -1e-4f);
        }
        Assert.True(signShown);
        Assert.False(backwards);
        Assert.Equal("No more lives!", game.Text("GameScreen/LevelOverMessage"));
        Assert.True(game.IsShown("GameScreen/FinishMenu/GameOver"));
        // No bug was smashed, so the game-over menu shows 0 of 3 kills.
        Assert.Equal("0/3", game.Text("GameScreen/FinishMenu/GameOver/Kills"));
    }

    [Fact]
    public void WinALevel()
    {
        using var game = new Game();
        game.StartSelectedLevel();
        game.SmashAll();
        // The victory message is shown a second after the last bug dies and before the finish menu
        // opens.
        game.Wait(1);
        Assert.Equal("Victory!", game.Text("GameScreen/LevelOverMessage"));
        Assert.True(game.WaitForFinish(5));
        Assert.Equal("STAGE 1-1", game.Text("GameScreen/FinishMenu/Victory/StageLevel"));
        Assert.Equal("3/3", game.Text("GameScreen/FinishMenu/Victory/Kills"));
        Assert.Equal("100%", game.Text("GameScreen/FinishMenu/Victory/Accuracy"));
        var progress = game.Settings().GetProperty("playerProgress");
        Assert.Equal(3, progress[0].GetProperty("stars").GetInt32());
        // Winning marks level 1 with 3 stars and adds an unlocked entry for the next level,
        // levelId 1.
        Assert.Equal(1, progress[1].GetProperty("levelId").GetInt32());
        Assert.False(progress[1].GetProperty("isLock").GetBoolean());
        Assert.Contains("Amplitude: LevelEndVictory {storyNumber: 1, levelNumber: 1, lifes: 3}", game.Log);
    }

    [Fact]
    public void SpawnerLevel()
    {
        using var game = new Game();
        game.FillProgress();
        game.Click(Block0 + "Level5/Number");
        game.Click("MainScreen/Play");
        game.Wait(3);
        // Level 5 is a survival level: the player must hold out 20 seconds while its spawner makes
        // an endless stream of brown bugs.
        Assert.Equal("Hold on for <color=red>20</color> seconds !", game.Text(Menu + "Message"));
        Assert.Equal("∞", game.Text(Menu + "BugsBar/Brown/Count"));
        game.Click(Menu + "Start");
        game.Wait(4);
        Assert.NotEmpty(game.Bugs());
        dynamic camera = game.Static("UnityEngine.Camera", "main");
        Assert.True((float)camera.orthographicSize < 9f);
        // A 25-second limit covers the 20 seconds to hold out plus the start.
        Assert.True(game.WaitForFinish(25, true));
        Assert.Equal("Victory!", game.Text("GameScreen/LevelOverMessage"));
        // After the win the spawner is no longer shown.
        Assert.False(game.IsShown("GameSceneManager(Clone)/Spawners/Spawner"));
    }

    [Fact]
    public void BossLevel()
    {
        using var game = new Game();
        game.FillProgress();
        game.PlayBossLevel();
        Assert.Equal("Victory!", game.Text("GameScreen/LevelOverMessage"));
        Assert.True(game.IsShown("GameSceneManager(Clone)/Tray/BossWreck(Clone)"));
        // A boss victory leaves three spawner wrecks among the obstacles.
        Assert.Equal(3, game.Show("GameSceneManager(Clone)/Obstacles").Count(l => l.Contains("/SpawnerWreck(Clone)")));
        var bar = game.Static("BossLifesBar", "instance");
        // The boss bar's hearts are a private field read through reflection; all three must be
        // lost.
        var hearts = (IEnumerable)bar.GetType().GetField("lifes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar);
        Assert.Equal(3, hearts.Cast<dynamic>().Count(heart => (bool)heart.isLost));
        Assert.Contains("HandleAdLoaded", game.Log);
        // After the boss victory the level guide opens with the final story's boss title, and the
        // finished flag is saved.
        Assert.Equal("22.Story 22\\n<color=red>BOSS!!!</color>", game.Text("GameScreen/LevelGuide/Title"));
        Assert.True(game.Settings().GetProperty("isGameFinish").GetBoolean());

        // Replayed and spared, the boss walks from its first dot round to its last, and on to its first again.
        game.Click("GameScreen/LevelGuide/Close");
        game.Click("GameScreen/FinishMenu/Victory/Replay");
        game.Wait(3);
        game.Click("GameScreen/StartMenu/Start");
        game.Wait(3);
        int reached = 0;
        // Up to 1500 steps of 0.1 s, 150 s of game time, stop once the boss has reached three
        // dots.
        for (int i = 0; i < 1500 && reached < 3; i++)
        {
            var bugs = game.Bugs();
            var boss = bugs.First(b => b.name == "Terminator");
            // Only bugs more than 150 pixels (summed x and y distance) from the boss are smashed,
            // which always leaves the boss itself, at distance 0.
            foreach (var bug in bugs.Where(b => Math.Abs(b.x - boss.x) + Math.Abs(b.y - boss.y) > 150)) game.Smash(bug.x, bug.y);
            // The target is Dot0 while reached is 0 or 2 and Dot15 while it is 1; coming within 40
            // pixels counts it, so the count runs first dot, last dot, first dot again.
            var dot = game.Position("GameSceneManager(Clone)/Obstacles/Route/Dot" + (reached == 1 ? 15 : 0));
            if (Math.Abs(dot.x - boss.x) + Math.Abs(dot.y - boss.y) < 40) reached++;
            game.Wait(0.1f);
        }
        Assert.Equal(3, reached);
    }

    [Fact]
    public void Pause()
    {
        using var game = new Game();
        game.StartSelectedLevel();
        game.Do("key Escape");
        Assert.True(game.IsShown("GameScreen/PauseMenu"));
        Assert.True((bool)game.Call("GameSceneManager", "GetPause"));
        var bugs = game.Bugs();
        game.Wait(1);
        // While paused no bug moves, so the snapshot taken before a one-second wait still matches.
        Assert.Equal(bugs, game.Bugs());
        game.Do("key Escape");
        Assert.False(game.IsShown("GameScreen/PauseMenu"));
        Assert.False((bool)game.Call("GameSceneManager", "GetPause"));
        game.Click("GameScreen/PauseButton");
        game.Click("GameScreen/PauseButton");
        // Two clicks on the pause button still end with the game paused.
        Assert.True((bool)game.Call("GameSceneManager", "GetPause"));
    }

    [Fact]
    public void NextReplayAndMenu()
    {
        using var game = new Game();
        WinFirstLevel(game);
        game.Click("GameScreen/FinishMenu/Victory/Next");
        game.Wait(4);
        Assert.Equal("LEVEL 2", game.Text(Menu + "HeadPanel/LevelNumber"));
        game.Click(Menu + "Start");
        // Nothing is smashed, so the round ends in game over within 90 seconds.
        Assert.True(game.WaitForFinish(90));
        game.Click("GameScreen/FinishMenu/GameOver/Replay");
        game.Wait(4);
        // Replay after game over reopens the same level, still level 2.
        Assert.Equal("LEVEL 2", game.Text(Menu + "HeadPanel/LevelNumber"));
        game.Click(Menu + "Start");
        Assert.True(game.WaitForFinish(90));
        game.Click("GameScreen/FinishMenu/GameOver/Menu");
        game.Wait(4);
        Assert.True(game.IsShown("MainScreen"));
        Assert.False(game.IsShown("GameScreen"));
    }

    [Fact]
    public void SkipALevelForAVideo()
    {
        // Video ads are turned on through remote settings, which the Skip button uses.
        using var game = new Game(remoteSettings: "{\"show_video_ads\": true}");
        game.StartSelectedLevel();
        Assert.True(game.WaitForFinish(90));
        game.Click("GameScreen/FinishMenu/GameOver/Skip");
        game.Wait(4);
        Assert.Contains("HandleRewardBasedVideoRewarded", game.Log);
        Assert.Equal("LEVEL 2", game.Text(Menu + "HeadPanel/LevelNumber"));
        dynamic settings = game.Static("ApplicationManager", "playerSettings");
        // Skipping records progress like a win, so the live settings hold two progress entries.
        Assert.Equal(2, (int)settings.playerProgress.Count);
    }

    [Fact]
    public void InterstitialAds()
    {
        using var game = new Game(remoteSettings: "{\"show_ads_after_level_win\": 2}");
        // Splitting the log on the marker gives one more piece than it has matches: one opened ad
        // gives two pieces, so 1.
        int Ads() => game.Log.Split("HandleAdOpened").Length - 1;
        void WinAndGoOn()
        {
            if (game.IsShown("GameScreen/LevelGuide")) game.Click("GameScreen/LevelGuide/Close");
            game.Click(Menu + "Start");
            game.Wait(3);
            // Nothing is smashed; the level still ends in victory within 10 seconds.
            Assert.True(game.WaitForFinish(10, true));
            game.Click("GameScreen/FinishMenu/Victory/Next");
            game.Wait(4);
        }
        game.Click("MainScreen/Play");
        game.Wait(3);
        WinAndGoOn();
        Assert.Equal(0, Ads());
        WinAndGoOn();
        // With show_ads_after_level_win at 2, the first win opens no ad and the second opens one.
        Assert.Equal(1, Ads());
        game.Pay("noads");
        WinAndGoOn();
        WinAndGoOn();
        // After buying no ads, two more wins add no ad, so the count stays at 1.
        Assert.Equal(1, Ads());
    }

    [Fact]
    public void RateUs()
    {
        using var game = new Game();
        game.FillProgress();
        game.Click(Block0 + "Level5/Number");
        game.Wait(3);
        game.Click(Menu + "Start");
        // Level 5 is the 20-second survival level, so the round is waited out with no smashing;
        // Next then moves on to story 2.
        Assert.True(game.WaitForFinish(30, true));
        game.Click("GameScreen/FinishMenu/Victory/Next");
        game.Wait(4);
        game.Click("GameScreen/LevelGuide/Close");
        game.Click(Menu + "Start");
        game.Wait(3);
        game.SmashAll();
        Assert.True(game.WaitForFinish(5));
        Assert.Equal("STAGE 2-1", game.Text("GameScreen/FinishMenu/Victory/StageLevel"));
        // The rate window appears on the victory menu of STAGE 2-1.
        Assert.True(game.IsShown("GameScreen/FinishMenu/RateUs"));
        game.Click("GameScreen/FinishMenu/RateUs/Panel/Stars/Star4");
        game.Click("GameScreen/FinishMenu/RateUs/Panel/Rate");
        // Choosing Star4 and pressing Rate logs "Good: 3" and an Android call opening the app's
        // rating page.
        Assert.Contains("Good: 3", game.Log);
        Assert.Contains("AndroidJava: com.tag.nativepopup.PopupManager.OpenAppRatingPage(market://details?id=", game.Log);
        Assert.False(game.IsShown("GameScreen/FinishMenu/RateUs"));
        // Rating saves showRateWindow as false, so the window is not offered again.
        Assert.False(game.Settings().GetProperty("showRateWindow").GetBoolean());
        game.Click("GameScreen/FinishMenu/Victory/Menu");
        game.Wait(4);
        game.Do("click MainScreen/Roulette 700 640");
        game.Wait(1);
        game.Click("MainScreen/Roulette/Viewport/Content/StoryBlock1/Level1/Number");
        WinFirstLevel(game);
        Assert.Equal("STAGE 2-1", game.Text("GameScreen/FinishMenu/Victory/StageLevel"));
        // Winning STAGE 2-1 once more does not bring back the rate window.
        Assert.False(game.IsShown("GameScreen/FinishMenu/RateUs"));
    }

    [Fact]
    public void Share()
    {
        using var game = new Game();
        game.Click("MainScreen/Share");
        Assert.Contains("AndroidJava: android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", game.Log);
        Assert.Contains("startActivity(android.content.Intent.createChooser)", game.Log);
        // The shared text joins the share title, description and trailer link with blank lines,
        // and the expected log line is built from the same GameShare values.
        Assert.Contains("EXTRA_TEXT, " + GameShare.Title + "\n\n" + GameShare.Description + "\n\n" + GameShare.trailerLink + ")", game.Log);
    }

    [Fact]
    public void LevelBundleAndPlayerData()
    {
        using var game = new Game();
        // The bundle list is parsed from the JSON file in the data folder's StreamingAssets and
        // must include a "scenes" bundle.
        var bundles = JsonHelper.GetBundleData(File.ReadAllText(Path.Combine(game.DataFolder, "StreamingAssets", "Android.json")));
        Assert.Contains(bundles, b => b.Name == "scenes");
        game.Click("MainScreen/Play");
        game.Wait(3);
        game.Click(Menu + "Tools/Life/Buy");
        // Buying Life left 2 coins, and a new Game on the same folder must load that saved gold.
        using var again = new Game(dataFolder: game.DataFolder);
        Assert.Equal("2", again.Text("MainScreen/Gold"));
        Assert.Equal(22, (int)again.Static("ApplicationManager", "storysCount"));
    }

    [Fact]
    public void EditorDebugKeys()
    {
        using var game = new Game();
        game.FillProgress();
        game.OpenBossLevel();
        game.Wait(3);
        const string boss = "GameSceneManager(Clone)/Bugs/Terminator";
        const string spawner = "GameSceneManager(Clone)/Spawners/SpawnerCharged0";
        var start = game.Position(boss);
        game.Wait(1);
        // On the boss level the boss stays put until Space is pressed.
        Assert.Equal(start, game.Position(boss));
        game.Do("key Space");
        game.Wait(2);
        Assert.NotEqual(start, game.Position(boss));
        // Z pauses the game and X resumes it.
        game.Do("key Z");
        Assert.True((bool)game.Call("GameSceneManager", "GetPause"));
        // Distance to a spawner is compared instead of the boss's own y, and it must stay within
        // one unit over a paused second.
        var paused = game.Position(boss).y - game.Position(spawner).y;
        game.Wait(1);
        Assert.InRange(game.Position(boss).y - game.Position(spawner).y, paused - 1, paused + 1);
        game.Do("key X");
        Assert.False((bool)game.Call("GameSceneManager", "GetPause"));
        // The C key takes a screenshot, and the output of that command must name the screenshots
        // folder it is saved to.
        Assert.Contains("CaptureScreenshot: /Users/User/Documents/Work/GameContent/beststmasher/Screenshots/", game.Do("key C"));
    }
}
