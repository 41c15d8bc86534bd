/*
 * Drives the game's lifecycle as static methods around one scene instance. LoadGame chains the
 * bundle loads in a fixed order (bundle list, level data, saved settings, audio, story icons) and
 * ends on the loading screen, which opens the main menu. From there, game screen, replay, next
 * level and return to menu each cover the switch with the loading screen, destroy the old screens
 * and unload unused assets. Shared static state holds the loaded levels, the player's saved
 * settings and the current story and level ids that GetLevel uses to build each scene. Gameplay
 * and shop handlers change the settings, and some of them save at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Linq;

public class ApplicationManager : MonoBehaviour
{
    public static WPRateUs OnWPRateUs;
    public static WPShowShare OnWPShowShare;

    public static EditorTargetPlatform currentPlatform = EditorTargetPlatform.Android;
    public const float LightDirection = 0.05f;  //Sprite lighter direction on 45 degrees  
    public const float zShadowCorrection = -0.1f;  //Sprite shadow correction

    public const string storyLevelIconPostfix = "_ic";
    public const string IOSappId = "YOUR_IOS_APP_ID";
    public const string WSAId = "YOUR_WSA_APP_ID";
    /// <summary>
    /// Set in Awake; the coroutine helpers and LoadGameScene reach the scene object through it, so
    /// they need Awake to have run.
    /// </summary>
    public static ApplicationManager instance;

    public static GamePlayerSettings playerSettings = new GamePlayerSettings();
    public static List<Sprite> levelsStoryIcons;
    public static List<GameSceneSettings> levelsData;
    /// <summary>
    /// Overwritten by LoadLevelsData with the highest story id plus one.
    /// </summary>
    public static int storysCount = 3;

    public static int currentStoryId = 0;
    /// <summary>
    /// -1 means no level is selected; LoadMainMenu puts it back to -1.
    /// </summary>
    public static int currentLevelId = -1;
    public GameSceneManager prefGameSceneManager;
    public static bool isGameLoaded = false;
    public static bool isLevelReplayed = false;

    #region MenuManager

    void Awake()
    {
        instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Start()
    {
        #region Set target platform in Editor mode

        if (Application.isEditor)
        {
            BundleManager.EditorReplace = currentPlatform.ToString();
        }

        #endregion
    }

    #endregion

    #region Bundles load

    #region LogoScreen
    public static void LoadLogoScreen()
    {
    }
    #endregion

    #region Game
    public static void LoadGame()
    {
        BundleManager.LoadBundlesList(() =>
        {
            LoadLevelsData(() =>
            {
                // Settings load before audio because AudioManager.Init reads the saved mute flags
                // from playerSettings.
                LoadSettings();

                LoadAudioData(() =>
                {
                    LoadLevelsStoryIcons(() =>
                    {
                        LoadLoadingScreen();
                    });
                });
            });
        });
    }

    public static void LoadLoadingScreen()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.menu, (obj) =>
        {
            foreach (var o in obj)
            {
                GameObject clon = Instantiate(o);
                Debug.Log(clon.name);
                clon.name = o.name;
            }

            LoadingScreen.Show(false, () =>
            {
                LoadMainMenu(false);
            });
            LogoScreen.SetProgress(1);
        }, MenuNames.LoadingScreen.ToString());        
    }

    public static void LoadMainMenu(bool showLoading, Callback callback = null)
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.menu, (obj) =>
        {
            foreach (var o in obj)
            {
                GameObject clon = Instantiate(o);
                // Each menu instance resets the level selection. Its Show callback hides the
                // loading screen and then starts the menu music, and the optional callback runs
                // once per instantiated object.
                currentLevelId = -1;
                clon.GetComponent<IMenuElement>().Show(() =>                
                {
                    LoadingScreen.Hide(showLoading, () =>
                    {
                        AudioManager.PlayMainMenuMusic();
                    });
                });
                clon.name = o.name;
                ApplicationManager.isGameLoaded = true;

                if (callback != null) callback();
            }
        }, MenuNames.MainScreen.ToString());
    }

    public static void ReloadMainMenu()
    {
        LoadingScreen.Show(true, () => 
        {
            MainScreen.SelfDestroy();
            Resources.UnloadUnusedAssets();
            ApplicationManager.LoadMainMenu(true);
        });
    }

    public static void LoadGameScreen()
    {
        BundleManager.LoadAssets<GameObject>(BundlesNames.menu, (obj) =>
        {
            foreach (var o in obj)
            {
                GameObject clon = Instantiate(o);
                clon.name = o.name;
                ApplicationManager.LoadGameScene();
            }
        }, MenuNames.GameScreen.ToString());
    }

    public static void LoadGameScene()
    {
        // Needs instance to be set and a level in levelsData matching currentStoryId and
        // currentLevelId; GetLevel returns null when none matches.
        GameSceneManager gameScene = Instantiate(ApplicationManager.instance.prefGameSceneManager, Vector3.zero, Quaternion.identity);
        var gameSceneContext = GetLevel(currentStoryId, currentLevelId);
        // In Init's callback, unused assets are released and the game screen is set up with the
        // same level settings before the loading screen hides.
        gameScene.Init(gameSceneContext, () => 
        {
            Resources.UnloadUnusedAssets();
            GameScreen.Init(gameSceneContext);
            LoadingScreen.Hide(true);
            AudioManager.StopMusic();
        });
    }

    #region In game logic

    public static void ReplayGameScene()
    {
        if (!AdsManager.isVideoAdsWatchCompleate)
            AudioManager.StopMusic();
        // ReplayGameScene sets this flag and PlayNextGameScene clears it after its own call, so
        // only a direct replay leaves it true.
        isLevelReplayed = true;
        LoadingScreen.Show(true, () => 
        {
            GameScreen.SelfDestroy();
            GameSceneManager.SelfDestroy();
            Resources.UnloadUnusedAssets();
            LoadGameScreen();            
        });
    }

    public static void PlayNextGameScene()
    {
        // If there is no next level, or it is still locked, the player returns to the menu with
        // the authors window shown instead.
        var level = playerSettings.GetNextLevelProgress(ApplicationManager.currentStoryId, ApplicationManager.currentLevelId);
        if (level != null && !level.isLock)
        {
            currentStoryId = level.storyId;
            currentLevelId = level.levelId;
            ReplayGameScene();
        }
        else
        {
            ApplicationManager.ShowMainMenu(() => { MainScreen.instance.wndAuthors.Show(true); });
        }
        isLevelReplayed = false;
    }

    public static void ShowMainMenu(Callback callback = null)
    {
        LoadingScreen.Show(true, () =>
        {
            GameScreen.SelfDestroy();
            GameSceneManager.SelfDestroy();
            Resources.UnloadUnusedAssets();
            LoadMainMenu(true, callback);
        });
    }

    public static void OnPlayerSkipLevelForVideoAds()
    {
        // Unlocks the level after the current one without recording a result for the current one.
        playerSettings.UnlockNextLevel(currentStoryId, currentLevelId);
    }

    public static void OnGameRoundEnd(LevelResult result)
    {
        // Progress and unlocking happen only when the round isn't game over; the boss flag below
        // is set whatever the result.
        if (!result.resultIsGameOver)
        {
            playerSettings.RefreshProgress(result.currentStory, result.currentLevel, result);
            playerSettings.UnlockNextLevel(result.currentStory, result.currentLevel);
        }

        if (result.gameMode == GameModeType.Boss)
        {
            playerSettings.isGameFinish = true;
        }

        if (playerSettings.AdvancedLife)
        {
            // Analytics numbers are one-based, so story 0 level 2 is logged as 1 and 3.
            AmplitudeAnalytics.EventUseItem(result.currentStory + 1, result.currentLevel + 1, AdvancedItemType.Life.ToString());
        }

        if (playerSettings.AdvancedPoison)
        {
            AmplitudeAnalytics.EventUseItem(result.currentStory + 1, result.currentLevel + 1, AdvancedItemType.Poison.ToString());
        }

        // Both item flags are cleared before saving so they don't carry into the next round.
        OnPlayerUseAdvancedLife(false);
        OnPlayerUseAdvancedPoison(false);

        SaveSettings();
    }

    public static void OnGamePlayerChangeSmasher(int id)
    {
        playerSettings.currentSelectedSmasher = id;
    }

    public static void OnPlayerUseAdvancedLife(bool value)
    {
        playerSettings.SetAdvancedLife(value);
    }

    public static void OnPlayerUseAdvancedPoison(bool value)
    {
        playerSettings.SetAdvancedPoison(value);
    }

    public static void OnShopBuySmasher(int id)
    {
        playerSettings.currentSelectedSmasher = id;
        // Unlike the gold handlers, this doesn't call SaveSettings.
        playerSettings.BuySmasher(id);
    }

    public static void OnShopBuyGold(int count)
    {
        playerSettings.BuyGold(count);
        SaveSettings();
    }

    public static void OnShopSpendGold(int count)
    {
        playerSettings.SpendGold(count); 
        SaveSettings();
    }

    #endregion

    #endregion

    #endregion

    #region Enumerator manager

    public static void BeginCoroutine(IEnumerator routine)
    {
        // Coroutines run on the scene instance, so EndAllCoroutines stops every one started here,
        // and they all end if that object is destroyed.
        instance.StartCoroutine(routine);
    }

    public static void EndAllCoroutines()
    {
        instance.StopAllCoroutines();
    }

    #endregion

    #region Settings

    public static void SaveSettings()
    {
        ResourceManager.SaveData(playerSettings, ResourceManager.settingsPath());
    }

    public static void LoadSettings()
    {
        GamePlayerSettings tmp = ResourceManager.LoadData(ResourceManager.settingsPath());
        // A null load result falls back to fresh default settings.
        playerSettings = tmp != null ? tmp : new GamePlayerSettings();
        SetLastPlayedStory(playerSettings.playerLastPlayedStory);
    }
    #endregion

    #region Data

    #region Load levels from bundle

    public static void LoadLevelsData(Callback callback)
    {
        BundleManager.LoadAssets<TextAsset>(BundlesNames.scenes, (obj) =>
        {
            // Only the first text asset in the load result is parsed.
            levelsData = new List<GameSceneSettings>(JsonHelper.GetGameSceneSettings(obj.First().text));
            if (levelsData != null)
            {
                // Story ids are zero-based: ids 0, 1 and 2 give storysCount 3. The level list must
                // not be empty, since Max throws on an empty sequence.
                storysCount = (from f in levelsData
                               select f.storyId).Max() + 1;
            }
            callback();
        }, BundlesNames.scenes.ToString());
    }

    public static void LoadAudioData(Callback callback)
    {
        BundleManager.LoadAssets<AudioClip>(BundlesNames.sounds, (obj) =>
        {
            AudioManager.Init(obj);
            callback();
        }, false, null);
    }

    public static void LoadLevelsStoryIcons(Callback callback)
    {
        BundleManager.LoadAssets<Sprite>(BundlesNames.storyart, (obj) =>
        {
            // Keeps only sprites whose name contains _ic; full story images stay in the bundle and
            // load one at a time through GetLevelImage.
            levelsStoryIcons = new List<Sprite>(from f in obj where f.name.Contains(storyLevelIconPostfix) select f);
            callback();
        }, null);
    }

    #endregion

    #region Debug clear/fill progress

    public static void ClearProgress()
    {
        playerSettings = new GamePlayerSettings();
        // A reset starts with both music and sound muted.
        playerSettings.isMusicMute = true;
        playerSettings.isSoundMute = true;
        SaveSettings();
        ReloadMainMenu();
    }

    public static void FillProgress()
    {
        foreach (var level in ApplicationManager.levelsData)
        {
            // Adds a progress entry for each level that has none. Gold is set to 100 whenever an
            // entry is added, replacing the current amount rather than adding to it.
            Level tmp = playerSettings.playerProgress.Find(f => f.storyId == level.storyId && f.levelId == level.levelId);
            if (tmp == null)
            {
                playerSettings.playerProgress.Add(new Level(level.storyId, level.levelId, false));
                playerSettings.playerGold = 100;
            }
        }
        SaveSettings();
        ReloadMainMenu();
    }

    #endregion

    public static GameSceneSettings GetLevel(int _storyId, int _levelId)
    {
        return levelsData.Find(f => f.storyId == _storyId && f.levelId == _levelId);
    }

    public static List<GameSceneSettings> GetStoryLevels(int _storyId)
    {
        // Sorted by levelId, so list index order matches level order.
        return levelsData.FindAll(f => f.storyId == _storyId).OrderBy(level => level.levelId).ToList();
    }

    public static GameSceneSettings GetNextLevel(int _storyId, int _levelId)
    {
        // Falls back to the first level of the next story. After the last level of story 0 it
        // returns story 1 level 0, or null if that level doesn't exist either.
        return GetLevel(_storyId, _levelId + 1) ?? GetLevel(++_storyId, 0);
    }

    #region Story image

    public static void GetLevelImage(string id, Callback<Sprite> callback)
    {
        BundleManager.LoadAssets<Sprite>(BundlesNames.storyart, (obj) =>
        {
            // Only the first sprite of the load result is passed on.
            callback(obj.First());
        }, id);
    }

    public static Sprite GetLevelImageIco(string id)
    {
        // Icon names are the image id plus _ic, so id "x" looks up "x_ic".
        return levelsStoryIcons.Find(f => f.name == id + storyLevelIconPostfix);
    }

    public static List<GameSceneSettings> GetOpenedStorysImage()
    {
        List<GameSceneSettings> openedImagesList = new List<GameSceneSettings>();

        for (int s = 0; s < storysCount; s++)
        {
            var storyList = GetStoryLevels(s);

            for (int i = 0; i < storyList.Count; i++)
            {
                // A level counts as opened when it has an image id and the player has a progress
                // entry for it.
                if (!string.IsNullOrEmpty(storyList[i].levelImageId) && playerSettings.GetLevelProgress(storyList[i].storyId, storyList[i].levelId) != null)
                {
                    openedImagesList.Add(storyList[i]);
                }
            }
        }

        return openedImagesList;
    }

    /// <summary>
    /// count gets every level in the story that has an image id, opened or not. For example, 5
    /// levels with 3 images, 2 of them reached, give count 3 and a list of 2.
    /// </summary>
    public static List<GameSceneSettings> GetOpenedStorysImage(int storyNumber, out int count)
    {
        List<GameSceneSettings> openedImagesList = new List<GameSceneSettings>();

        var storyList = GetStoryLevels(storyNumber);
        int cnt = 0;

        for (int i = 0; i < storyList.Count; i++)
        {
            var isHave = !string.IsNullOrEmpty(storyList[i].levelImageId);

            if (isHave)
            {
                cnt++;
            }

            if (isHave && playerSettings.GetLevelProgress(storyList[i].storyId, storyList[i].levelId) != null)
            {
                openedImagesList.Add(storyList[i]);
            }
        }

        count = cnt;

        return openedImagesList;
    }

    #endregion

    /// <summary>
    /// Picks an index with a chance proportional to its weight, using a running sum over the
    /// weights.
    /// </summary>
    public static int GetWeightedRandom(int[] chancesRange)
    {
        var randomIndex = 0;

        var sumChances = 0;
        for (int i = 0; i < chancesRange.Length; i++)
        {
            sumChances += chancesRange[i];
        }
        // Range with ints excludes the upper bound. For weights {1, 3} the sum is 4 and rawValue
        // is 0 to 3: 0 picks index 0, and 1 to 3 pick index 1. Zero-weight entries are never
        // picked unless every weight is zero; an all-zero or empty array returns 0.
        var rawValue = UnityEngine.Random.Range(0, sumChances);
        sumChances = 0;

        for (int i = 0; i < chancesRange.Length; i++)
        {
            sumChances += chancesRange[i];
            if (sumChances > rawValue)
            {
                randomIndex = i;
                break;
            }
        }

        return randomIndex;
    }

    /// <summary>
    /// Clamps a world position into the area the main camera shows, with margins of 0.3 on both
    /// sides, 0.5 at the bottom and 0.75 at the top; z is kept.
    /// </summary>
    public static Vector3 CalculateSignPostion(Vector3 pos)
    {
        var offsetX = 0.3f; //if transform x- right
        var offsetTopY = 0.75f; //if transform y- bot
        var offsetBotY = 0.5f; //if transform y- top

        float screenWidth = Camera.main.pixelWidth;
        float screenHeight = Camera.main.pixelHeight;

        Vector2 botLeftCorner = Camera.main.ScreenToWorldPoint(new Vector2(0, 0));
        Vector2 botRigthCorner = Camera.main.ScreenToWorldPoint(new Vector2(screenWidth, 0));
        Vector2 topLeftCorner = Camera.main.ScreenToWorldPoint(new Vector2(0, screenHeight));

        return new Vector3(Mathf.Clamp(pos.x, botLeftCorner.x + offsetX, botRigthCorner.x - offsetX),
                           Mathf.Clamp(pos.y, botLeftCorner.y + offsetBotY, topLeftCorner.y - offsetTopY),
                           pos.z);
    }

    #region Set/Get

    public static int GetLastPlayedStory()
    {
        return playerSettings.playerLastPlayedStory;
    }

    public static void SetLastPlayedStory(int storyId)
    {
        playerSettings.playerLastPlayedStory = storyId;
    }

    public static int GetPlayerGold()
    {
        return playerSettings.playerGold;
    }

    public static void SetPlayerGold(int gold)
    {
        playerSettings.playerGold = gold;
    }

    #endregion

    #endregion
}
