/*
 * Runs one level scene: it copies level settings into its fields, loads the scene layers from
 * asset bundles one after another, then tracks live bugs, spawners, lives, hits and the level
 * timer until the round ends by bugs, lives or time. Init must come first, since it stores the
 * settings, starts the chain of layer loads and creates the LevelResult. Other scripts reach the
 * running scene through the static instance, so the static methods assume Awake and Init have run.
 * LevelResult collects the counters and turns them into the figures shown at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets Update run in the editor, where it previews camera settings without
/// entering play mode.
/// </summary>
[ExecuteInEditMode]
public class GameSceneManager : MonoBehaviour
{
    #region Settings fields
    [Header("Level settings")]
    public float gameTime = 100;
    public GameModeType gameMode;
    public Sprite levelUnlockImage;
    public Sprite levelEndImage;

    [Header("Camera settings")]
    public float cameraOrthoSize = 9.2f;
    /// <summary>
    /// Passed to the camera's SetDebugCorners only while editing outside play mode.
    /// </summary>
    public List<float> cameraDebugCorners;
    public float cameraMinOrthoSize;
    public float cameraMaxOrthoSize;
    public bool cameraZoomingType = true;
    public float cameraZoomingTime;

    [Header("Scene layers")]
    public Transform layerBackground;
    public Transform layerShadow;
    public Transform layerObstacles;
    public Transform layerBugs;
    public Transform layerSpawners;
    public Transform layerTray;
    #endregion

    #region Components
    private AudioManagerElement audioSource;
    private TimerCounter timer;
    private CameraSettings _camera;
    /// <summary>
    /// Resolved lazily from the CameraSettings on Camera.main on first use, then cached in _camera.
    /// </summary>
    public CameraSettings camera
    {
        get
        {
            if (_camera == null)
            {
                return _camera = Camera.main.GetComponent<CameraSettings>();
            }
            return _camera;
        }
    }
    #endregion

    /// <summary>
    /// One done flag per layer loaded by SpawnSceneObjects; CheckReady walks it to choose the next
    /// load and to see when all are done. Keys must match the loadQueue keys, or the lookup in
    /// CheckReady throws. The tray layer has no entry and is not loaded here.
    /// </summary>
    private Dictionary<string, bool> isAllSceneElementLoad = new Dictionary<string, bool>()
    {
        { keyLayerBackground, false },
        { keyLayerShadow, false },
        { keyLayerObstacles, false },
        { keyLayerBugs, false },
        { keyLayerSpawners, false },
    };

    /// <summary>
    /// Maps each layer key to the method that loads it; filled by SpawnSceneObjects.
    /// </summary>
    private Dictionary<string, Callback> loadQueue = new Dictionary<string, Callback>();

    /// <summary>
    /// Set in Init and invoked by CheckReady once no layer flag is false.
    /// </summary>
    private Callback callback;
    /// <summary>
    /// True from StartRound until an ending handler clears it; SetPause touches music only while
    /// this is true.
    /// </summary>
    private bool isGameBegin = false;
    /// <summary>
    /// Starts paused; StartRound clears it through SetPause(false).
    /// </summary>
    private bool isGamePaused = true;
    /// <summary>
    /// Smasher chosen for this round, copied from player settings in StartRound and handed to
    /// TouchField.
    /// </summary>
    public int playerSmasherId;
    private LevelResult result;
    const string keyLayerBackground = "bg";
    const string keyLayerShadow = "sd";
    const string keyLayerObstacles = "obs";
    const string keyLayerBugs = "bgs";
    const string keyLayerSpawners = "spw";

    GameSceneSettings gsSettings;

    public static GameSceneManager instance;

    public const float LightDirection = 0.05f;
    public const float scareStartDelay = 0.8f;
    public const float musicStartDelay = 0.5f;
    //Poison smasher
    public const float poisonSlowSpeedRate = 0.5f;
    public const float poisonSlowSpawnRate = 2f;

    #region Bugs on scene
    /// <summary>
    /// Live bugs: filled from the bugs layer after loading and by BugSpawned, emptied by BugKilled,
    /// BugSurvived and KillAllBugs; an empty list drives the bugs-over ending.
    /// </summary>
    private List<Beetlz> bugs = new List<Beetlz>();
    /// <summary>
    /// Spawners found under the spawners layer; SpawnerOver removes finished ones.
    /// </summary>
    [HideInInspector]public List<Spawner1> spawners = new List<Spawner1>();
    #endregion

    /// <summary>
    /// Registers this as the instance the static methods work on and caches the sibling timer and
    /// audio components; a later instance overwrites the reference.
    /// </summary>
    private void Awake()
    {
        instance = this;

        timer = GetComponent<TimerCounter>();
        audioSource = GetComponent<AudioManagerElement>();
    }

    private void Update()
    {
        // Only in the editor outside play mode, pushes the inspector camera size and debug corners
        // every frame so edits show at once.
        if (Application.isEditor && Application.isPlaying == false)
        {
            camera.SetCameraOrthoSize(cameraOrthoSize);
            camera.SetDebugCorners(cameraDebugCorners);
        }
    }

    #region My fields methods
    /// <summary>
    /// With settings, overwrites the inspector values and begins loading layers; with null settings
    /// the inspector values stay and nothing is spawned. The timer counts gameTime and reports to
    /// OnGameTimerOver. Zooming is enabled only in Spawner mode, and the camera is reset in every
    /// mode but Boss, where CalculateBugsAndSpawners later focuses it on the Terminator.
    /// </summary>
    public void Init(GameSceneSettings _gsSettings, Callback callback)
    {
        gsSettings = _gsSettings;
        if (gsSettings != null)
        {
            gameTime = gsSettings.gameTime;
            gameMode = (GameModeType)gsSettings.gameMode;
            cameraOrthoSize = gsSettings.cameraOrthoSize;
            cameraMinOrthoSize = gsSettings.cameraMinOrthoSize;
            cameraMaxOrthoSize = gsSettings.cameraMaxOrthoSize;
            cameraZoomingType = gsSettings.cameraZoomType;
            cameraZoomingTime = gsSettings.cameraZoomTime;
            SpawnSceneObjects();
        }
        timer.Init(gameTime, OnGameTimerOver);
        camera.SetCameraOrthoSize(cameraOrthoSize);

        if (gameMode == GameModeType.Spawner)
        {
            camera.SetCameraZooming(true);
        }
        else
        {
            camera.SetCameraZooming(false);
        }

        if (gameMode != GameModeType.Boss)
        {
            camera.ResetCamera();
        }

        result = new LevelResult(ApplicationManager.currentStoryId, ApplicationManager.currentLevelId, gameMode);
        this.callback = callback;
    }
    #endregion

    #region Scene objects spawn
    /// <summary>
    /// Registers the five loaders, then calls CheckReady with no key, which marks nothing and just
    /// starts the first pending layer. Calling this twice on one instance throws, since
    /// Dictionary.Add rejects an existing key.
    /// </summary>
    public void SpawnSceneObjects()
    {
        loadQueue.Add(keyLayerBackground, SpawnBackground);
        loadQueue.Add(keyLayerShadow, SpawnShadow);
        loadQueue.Add(keyLayerObstacles,SpawnObstacles);
        loadQueue.Add(keyLayerBugs, SpawnBugs);
        loadQueue.Add(keyLayerSpawners, SpawnSpawners);

        CheckReady(null);
    }

    /// <summary>
    /// Requests the layer's prefabs by the headers listed in the settings, instantiates each under
    /// the layer transform and applies the settings entry at the same index, so the i-th prefab
    /// takes the i-th entry's settings. A null result skips instantiation but still reports the
    /// layer done, so the load chain goes on. The other Spawn methods follow this pattern for their
    /// layers.
    /// </summary>
    public void SpawnBackground()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.backgrounds, obj =>
        {
            if (obj != null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    GameObject unit = Instantiate(obj[i], layerBackground);
                    gsSettings.layerBackground[i].SetObjectSettings(unit.transform);
                }
            }
            CheckReady(keyLayerBackground);
        }, gsSettings.GetHeaders(gsSettings.layerBackground));
    }

    public void SpawnShadow()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.shadow, obj =>
        {
            if (obj != null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    GameObject unit = Instantiate(obj[i], layerShadow);
                    gsSettings.layerShadow[i].SetObjectSettings(unit.transform);
                }
            }
            CheckReady(keyLayerShadow);
        }, gsSettings.GetHeaders(gsSettings.layerShadow));

    }

    public void SpawnObstacles()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.obstacles, obj =>
        {
            if (obj != null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    GameObject unit = Instantiate(obj[i], layerObstacles);
                    gsSettings.layerObstacles[i].SetObjectSettings(unit.transform);
                }
            }
            CheckReady(keyLayerObstacles);
        }, gsSettings.GetHeaders(gsSettings.layerObstacles));
    }

    public void SpawnBugs()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.bugs, obj =>
        {
            if (obj != null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    GameObject unit = Instantiate(obj[i], layerBugs);
                    gsSettings.layerBugs[i].SetObjectSettings(unit.transform);
                }
            }
            CheckReady(keyLayerBugs);
        }, gsSettings.GetHeaders(gsSettings.layerBugs));
    }

    /// <summary>
    /// Fills the spawners layer; its children later become the spawners list.
    /// </summary>
    public void SpawnSpawners()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.bugs, obj =>
        {
            if (obj != null)
            {
                for (int i = 0; i < obj.Count; i++)
                {
                    GameObject unit = Instantiate(obj[i], layerSpawners);
                    gsSettings.layerSpawners[i].SetObjectSettings(unit.transform);
                }
            }
            CheckReady(keyLayerSpawners);

        }, gsSettings.GetHeaders(gsSettings.layerSpawners));
    }

    /// <summary>
    /// Marks the finished layer, then starts the first layer still false in the dictionary's
    /// enumeration, so layers load one at a time: each loader's completion calls back here and
    /// launches the next. Example: after "bg" completes, the first false entry is "sd", so
    /// SpawnShadow runs. When no flag is false, bugs and spawners are counted and the Init callback
    /// fires.
    /// </summary>
    public void CheckReady(string key)
    {
        if (string.IsNullOrEmpty(key)==false)
        {
            isAllSceneElementLoad[key] = true;
        }

        // With no false entry, FirstOrDefault returns a default pair whose Key is null, which the
        // next check treats as no layer left.
        string firstNullElement = isAllSceneElementLoad.FirstOrDefault(s => s.Value == false).Key;
        if (string.IsNullOrEmpty(firstNullElement)==false)
        {
            loadQueue[firstNullElement]();
        }
        if (isAllSceneElementLoad.Any(s => s.Value == false) == false)
        {
            instance.CalculateBugsAndSpawners();
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Scans the direct children of the bugs and spawners layers for Beetlz and Spawner1
    /// components, skipping children without them, and records the starting counts in the result.
    /// It reads instantiated children, so it must run after every layer is in.
    /// </summary>
    public void CalculateBugsAndSpawners()
    {
        foreach (Transform unit in layerBugs.transform)
        {
            var bug = unit.GetComponent<Beetlz>();
            if (bug) bugs.Add(bug);
        }
        result.startBugsCount = bugs.Count;
        foreach (Transform unit in layerSpawners.transform)
        {
            Spawner1 spawner = unit.GetComponent<Spawner1>();
            if (spawner)
            {
                spawners.Add(spawner);
            }
            else
            {
                continue;
            }
        }

        /*
         * Boss camera controll; find terminator, focus camera on terminator
         */
        if (gameMode == GameModeType.Boss)
        {
            // Find returns null when no bug is a Terminator, so a Boss level must contain one, or
            // the transform access throws.
            camera.MoveCamera(bugs.Find(f => f.Type == BeetlzType.Terminator).transform);
        }
        result.startSpawnersCount = spawners.Count;
    }

    /// <summary>
    /// Lists the types of live bugs plus types read from spawner prefab names by substring match
    /// against the enum names; only Armored, Brown, Infected, Stalker and Turbo are matched there.
    /// Duplicates stay: two Brown bugs give Brown twice, and a prefab whose name contains both
    /// "Brown" and "Turbo" adds both.
    /// </summary>
    public static List<BeetlzType> GetBugsOnScene()
    {
        List<BeetlzType> types = new List<BeetlzType>();

        var bugs = instance.bugs;
        foreach (var bug in bugs)
        {
            types.Add(bug.Type);
        }

        var spawners = instance.spawners;
        foreach (var spawner in spawners)
        {
            foreach (var item in spawner.SpawnList)
            {
                if (item.name.Contains(BeetlzType.Armored.ToString()))
                {
                    types.Add(BeetlzType.Armored);
                }
                if (item.name.Contains(BeetlzType.Brown.ToString()))
                {
                    types.Add(BeetlzType.Brown);
                }
                if (item.name.Contains(BeetlzType.Infected.ToString()))
                {
                    types.Add(BeetlzType.Infected);
                }
                if (item.name.Contains(BeetlzType.Stalker.ToString()))
                {
                    types.Add(BeetlzType.Stalker);
                }
                if (item.name.Contains(BeetlzType.Turbo.ToString()))
                {
                    types.Add(BeetlzType.Turbo);
                }
            }
        }
        return types;
    }

    #endregion

    /// <summary>
    /// Destroys the manager's game object; the static instance field is not cleared here.
    /// </summary>
    public static void SelfDestroy()
    {
        Destroy(instance.gameObject);
    }

    public static bool GetRoundState()
    {
        return instance.isGameBegin;
    }

    /// <summary>
    /// Sets the bonus life from player settings first, so LevelResult.InitPlayerLifes gives 3 + 1 =
    /// 4 lives with the bonus and 3 without, then shows them if a lives bar exists.
    /// </summary>
    public static void InitPlayerLifes()
    {
        SetPlayerAdvancedLife(ApplicationManager.playerSettings.AdvancedLife);

        instance.result.InitPlayerLifes();
        if (PlayerLifesBar.instance)
        {
            PlayerLifesBar.Init(instance.result.playerCurrentLifes);
        }
    }

    /// <summary>
    /// Begins play after loading. The Terminator is left asleep here and, in Boss mode, starts its
    /// route only at the end, after the unpause. isGameBegin is set before SetPause(false) so that
    /// SetPause also resumes music. Spawners receive the running timer only in Spawner mode.
    /// </summary>
    public static void StartRound()
    {
        SetSmasherId(ApplicationManager.playerSettings.currentSelectedSmasher);

        TouchField.SetPlayerSmasher(GetSmasherId());
        TouchField.SetTouchFieldEscapeHandler();

        AmplitudeAnalytics.EventLevelStart(StartMenu.storyId, StartMenu.levelId);
        // The use-item event gets story and level ids plus one, while the level-start event gets
        // them as they are.
        AmplitudeAnalytics.EventUseItem(StartMenu.storyId + 1, StartMenu.levelId + 1, ((SmasherType)ApplicationManager.playerSettings.currentSelectedSmasher).ToString());

        foreach (Beetlz bug in instance.bugs)
        {
            if (bug.Type == BeetlzType.Terminator) continue;
            bug.MakeBugAwake(false);
            if (ApplicationManager.playerSettings.AdvancedPoison)
            {
                bug.SetSpeed(poisonSlowSpeedRate);
            }
        }

        if (instance.gameMode == GameModeType.Spawner)
        {
            instance.camera.StartCameraZoom();

            foreach (Spawner1 spawner in instance.spawners)
            {
                spawner.StartSpawner(instance.timer);
            }
        }
        else
        {
            instance.camera.SetCameraZooming(false);
        }

        instance.isGameBegin = true;

        instance.timer.StartTimer();

        instance.StartCoroutine(instance.StartPlayMusic());

        if (instance.gameMode == GameModeType.Boss && BossLifesBar.instance != null)
        {
            BossLifesBar.Init(instance.bugs.Find(f => f.Type == BeetlzType.Terminator).Lifes);
        }

        SetPause(false);
        if (instance.gameMode == GameModeType.Boss)
        {
            instance.bugs.Find(f => f.Type == BeetlzType.Terminator).GetComponent<BeetlzTerminator>().MoveToRoute();
        }
    }

    /// <summary>
    /// Drops one life and updates the bar; at zero or below the round ends as lost.
    /// </summary>
    public void OnPlayerLostLife()
    {
        instance.result.playerCurrentLifes--;
        PlayerLifesBar.TakeLife();
        if (instance.result.playerCurrentLifes <= 0)
        {
            instance.OnPlayerLifesOver();
        }
    }

    /// <summary>
    /// Ends the round as won only when no live bugs remain and the player still has lives; called
    /// after every kill and escape.
    /// </summary>
    public void OnBugEscape()
    {
        if (bugs.Count <= 0 && instance.result.playerCurrentLifes > 0)
        {
            OnBugsOver();
        }
    }

    /// <summary>
    /// Spawner levels ignore this ending and end by timer or lives. Otherwise play stops, the
    /// result uses elapsed time and the end message shows; its close action reports the round and
    /// opens the finish menu.
    /// </summary>
    public void OnBugsOver()
    {
        if (gameMode == GameModeType.Spawner) return;

        isGameBegin = false;
        SetPause(true);

        result.CalculateResult(timer.currentPlayerTime, false);
        AudioManager.StopMusic();
        LevelOverMessage.Show(result.resultIsGameOver, () =>
        {
            ApplicationManager.OnGameRoundEnd(result);
            FinishMenu.Show(result);
        });
    }

    public void OnPlayerLifesOver()
    {
        isGameBegin = false;

        SetPause(true);

        // In Spawner mode the result keeps the remaining time, which CalculateResult shows with a
        // minus sign; other modes keep elapsed time. Example: a 100-second Spawner level lost with
        // 30 seconds left gives "-30.00 sec".
        float playerTime = gameMode == GameModeType.Spawner ? timer.currentTime : timer.currentPlayerTime;
        result.CalculateResult(playerTime, true);

        LevelOverMessage.Show(result.resultIsGameOver, () =>
        {
            ApplicationManager.OnGameRoundEnd(result);
            FinishMenu.Show(result);
        });
    }

    /// <summary>
    /// Only Spawner levels end by time: outlasting the timer, with spawners stopped first, counts
    /// as not game over. Other modes ignore the timer's end.
    /// </summary>
    public void OnGameTimerOver()
    {
        if (gameMode != GameModeType.Spawner) return;

        isGameBegin = false;

        SetPause(true);

        foreach (Spawner1 spawner in spawners)
        {
            spawner.StopSpawnBugs();
        }

        result.CalculateResult(timer.currentPlayerTime, false);

        AudioManager.StopMusic();
        LevelOverMessage.Show(result.resultIsGameOver, () =>
        {
            ApplicationManager.OnGameRoundEnd(result);
            FinishMenu.Show(result);
        });
    }

    /// <summary>
    /// Applies the pause to the timer, every spawner and every live bug; music is paused or resumed
    /// only once the round has begun, so pausing before StartRound leaves it alone.
    /// </summary>
    public static void SetPause(bool isPaused)
    {
        instance.isGamePaused = isPaused;
        instance.timer.SetPause(isPaused);
        if (instance.isGameBegin)
        {
            AudioManager.SetPauseMusic(isPaused);
        }

        foreach (Spawner1 spawner in instance.spawners)
        {
            spawner.SetPause(isPaused);
        }

        foreach (Beetlz bug in instance.bugs)
        {
            bug.SetPaused(isPaused);
            bug.SetMove(!isPaused);
        }
    }

    public static void ShakeScreen()
    {
        instance.camera.ShakeScreen();
    }

    public static bool GetPause()
    {
        return instance.isGamePaused;
    }

    /// <summary>
    /// The bonus life counts as 1 or 0 toward the lives LevelResult.InitPlayerLifes sets.
    /// </summary>
    public static void SetPlayerAdvancedLife(bool value)
    {
        instance.result.playerAdvancedLifes = value ? 1 : 0;
    }

    public static int GetSmasherId()
    {
        return instance.playerSmasherId;
    }
    
    public static void SetSmasherId(int id)
    {
        instance.playerSmasherId = id;
    }

    public static void AddPlayerMiss()
    {
        instance.result.playerMissHits++;
    }

    public static void AddPlayerHit()
    {
        instance.result.playerHits++;
    }

    /// <summary>
    /// Kills each non-Terminator bug within distance of position, boundary included: with distance
    /// 2, a bug exactly 2 units away dies. Targets are gathered first because BugKilled removes
    /// from bugs, which would break a foreach still running over that list.
    /// </summary>
    public static void KillAllBugsDistance(float distance, Vector3 position)
    {
        List<Beetlz> bugsToKill = new List<Beetlz>();
        foreach (Beetlz item in instance.bugs)
        {
            if (item.Type == BeetlzType.Terminator) continue;
            float dist = (position - item.transform.position).magnitude;
            if (dist <= distance)
            {
                bugsToKill.Add(item);
            }

        }

        foreach (Beetlz item in bugsToKill)
        {
            BugKilled(item);
            item.InstantDead();
        }
    }

    /// <summary>
    /// In Boss mode every bug but the Terminator goes through BugKilled, so counts and the
    /// bugs-over check update per bug. In other modes all bugs die, the kill count rises by the
    /// list size at once and the list is cleared directly, without calling OnBugEscape.
    /// </summary>
    public static void KillAllBugs()
    {
        if (instance.gameMode == GameModeType.Boss)
        {
            List<Beetlz> bugsToKill = new List<Beetlz>();
            foreach (Beetlz item in instance.bugs)
            {
                if (item.Type == BeetlzType.Terminator) continue;
                bugsToKill.Add(item);
            }

            foreach (Beetlz item in bugsToKill)
            {
                BugKilled(item);
                item.InstantDead();
            }
        }
        else
        {
            foreach (Beetlz item in instance.bugs)
            {
                item.InstantDead();
            }
            instance.result.killedBugs += instance.bugs.Count;
            instance.bugs.Clear();
        }
    }

    /// <summary>
    /// Iterates a copy, so the loop stays valid even if stopping a spawner leads to SpawnerOver
    /// removing it from spawners.
    /// </summary>
    public static void StopAllSpawners()
    {
        List<Spawner1> bugsToKill = new List<Spawner1>();
        foreach (Spawner1 item in instance.spawners)
        {
            bugsToKill.Add(item);
        }
        foreach (Spawner1 item in bugsToKill)
        {
            item.StopSpawnBugs();
        }
    }

    /// <summary>
    /// The bug is removed even before Init; counting and the end check run only once a result
    /// exists.
    /// </summary>
    public static void BugKilled(Beetlz unit)
    {
        instance.bugs.Remove(unit);
        if (instance.result != null)
        {
            instance.result.killedBugs += 1;
            instance.OnBugEscape();
        }
    }

    /// <summary>
    /// The lost life is handled before OnBugEscape, so losing the last life ends the round by
    /// lives, and the bugs-over check then finds no lives left.
    /// </summary>
    public static void BugSurvived(Beetlz unit)
    {
        instance.bugs.Remove(unit);
        if (instance.result != null)
        {
            instance.result.survivedBugs += 1;
            instance.OnPlayerLostLife();
            instance.OnBugEscape();
        }
    }

    public static void SpawnerOver(Spawner1 unit)
    {
        instance.spawners.Remove(unit);
    }

    /// <summary>
    /// Spawned bugs join the live list, and their count adds to startBugsCount in the result's
    /// spawned total.
    /// </summary>
    public static void BugSpawned(Beetlz unit)
    {
        instance.bugs.Add(unit);
        if (instance.result != null)
        {
            instance.result.instantiatedBugsCount += 1;
        }
    }

    /// <summary>
    /// After scareStartDelay, non-Boss levels wait out any pause, play clip 0 unless poison is
    /// active, then wait musicStartDelay before the game music starts; Boss levels start the game
    /// music right after the first delay.
    /// </summary>
    IEnumerator StartPlayMusic()
    {
        yield return new WaitForSeconds(scareStartDelay);
        if (gameMode != GameModeType.Boss)
        {
            if (isGamePaused)
            {
                while (isGamePaused)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            if (ApplicationManager.playerSettings.AdvancedPoison == false) 
            {
                audioSource.Play(0);
            }
            
            yield return new WaitForSeconds(musicStartDelay);          
        }

        AudioManager.PlayGameMenuMusic();
    }
}

/// <summary>
/// Round counters filled during play and turned into the shown figures by CalculateResult.
/// </summary>
public class LevelResult
{
    public GameModeType gameMode;

    #region Saved and loaded data
    public int currentStory;
    public int currentLevel;

    /// <summary>
    /// Set by InitPlayerLifes and lowered by GameSceneManager.OnPlayerLostLife.
    /// </summary>
    public int playerCurrentLifes;
    public int playerAdvancedLifes;
    public int playerStartLifes = 3;
    public int playerMissHits;
    public int playerHits;

    public int bossLifes;
    #endregion

    #region Standart vars
    public int startBugsCount;
    public int instantiatedBugsCount;
    public int killedBugs;
    public int survivedBugs;
    public int startSpawnersCount;
    #endregion

    #region Result
    public int resultLifes;
    public int resultKills;
    public int resultSpawned;

    public float resultTime;
    public string resultTimeString;

    public int resultAccuracy;
    public bool resultIsGameOver;
    #endregion

    public LevelResult(int story, int level, GameModeType _gameMode)
    {
        currentStory = story;
        currentLevel = level;
        gameMode = _gameMode;
    }

    public void InitPlayerLifes()
    {
        playerCurrentLifes = playerStartLifes + playerAdvancedLifes;
    }

    public void CalculateResult(float playerTime, bool isGameOver)
    {
        resultLifes = playerCurrentLifes;
        resultIsGameOver = isGameOver;
        resultKills = killedBugs;
        // Total bugs met: those placed at load plus those spawned later.
        resultSpawned = startBugsCount + instantiatedBugsCount;

        resultTime = playerTime;
        resultTimeString = resultTime.ToString("f2");
        // A time of 12.345 becomes "12.35 sec"; a lost Spawner round shows "-12.35 sec".
        resultTimeString = (gameMode == GameModeType.Spawner && resultIsGameOver )? "-" + resultTimeString + " sec" : resultTimeString + " sec";
        // Hits over all swings as a whole percent, truncated and clamped to 0..100: 7 hits and 3
        // misses give 70.
        resultAccuracy = Mathf.Clamp((int)(((float)playerHits / (playerMissHits + playerHits)) * 100f), 0, 100);
    }
}
