/*
 * Handles the pre-round start menu of the game screen. Show fills in the level header, the goal
 * message, the bug bar and the tools panel, starts a background sound loop, registers for Escape,
 * and may open the level guide or a first-level hint. StartGame stops the sounds and runs a
 * chained coroutine. That coroutine restores the saved smasher, lifts the head panel, fades in a
 * growing local light and then a full-screen light, hides the menu behind that light, and finally
 * starts the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StartMenu : MonoBehaviour, IEscapeHandler
{
    public static StartMenu instance;

    [Header("Ui elements")]
    public Text txStoryName;
    public Text txLevelNumber;
    public Text txUserGold;
    public Text txPlayerMessage;
    public BugsBar bugsBar;
    public GameToolsPanel gameToolsPanel;
    public SettingsButton settingsButton;
    public GameObject startHint;

    [Header("Animation elements")]
    public CanvasGroup cgLocalLight;
    public CanvasGroup cgGlobalLight;

    private CanvasGroup cgStartMenu;
    private RectTransform rtLocalLight;

    public Transform rtHeadPanel;


    private float showLocalLightSpeed = 2.0f;
    private float hideGlobalLightSpeed = 5.0f;

    /// <summary>
    /// The local light grows from 220 to 1500 units per side. At a speed of 20, the resize lasts
    /// only about 0.05 seconds.
    /// </summary>
    private Vector3 startSizeLocalLight = Vector3.one * 220;
    private Vector3 endSizeLocalLight = Vector3.one * 1500;
    private float resizeLocalLightSpeed = 20.0f;

    public GameObject goCoins;
    public GameObject animatedSpray;
    public GameObject animatedHeart;
    public GameObject playerLifeBar;

    public GameObject animatedCoin;

    private float startGlobalLightTime = 0.1f;

    private float headPanelHideDistanceY = 800f;
    private float headPanelHideSpeed = 500f;

    private AudioManagerElement audioSource;
    private float startSoundTime = 2.0f;
    private float soundRepeatTimeDiff = 5.0f;
    private Coroutine backgroundSoundCoroutine;

    private float smasherReturnDelay = 0.5f;

    private float showStartHintDelay = 5.0f;
    private Coroutine startHintCoroutine;

    /// <summary>
    /// These are static, so they keep the last level shown. SetUiStoryLevel writes the ids, and
    /// Show writes the settings.
    /// </summary>
    public static int storyId;
    public static int levelId;
    public static GameSceneSettings gameSceneSettings;

    void Awake()
    {
        instance = this;
    }

    public void SetUiStoryLevel(int _storyId, int _levelId)
    {
        storyId = _storyId;
        levelId = _levelId;

        txStoryName.text = string.Format("{0}.{1}",(storyId + 1), ResourceManager.storyNames[storyId]);
        // This reads the static settings, so Show must assign gameSceneSettings before calling
        // this method.
        if (gameSceneSettings.gameMode == (int)GameModeType.Boss)
        {
            txLevelNumber.text = "<color=red>BOSS!!!</color>";
        }
        else
        {
            txLevelNumber.text = string.Format("LEVEL {0}", (levelId + 1));
        }
    }

    public void RefreshUiUserGold()
    {
        txUserGold.text = ApplicationManager.GetPlayerGold().ToString();
    }

    public void StartGame()
    {
        PlayerBackground(false);
        StartCoroutine(ShowLightAndStartGame());
    }

    public void Show(GameSceneSettings gsSettings)
    {
        gameSceneSettings = gsSettings;

        // Each Show resets the menu opacity and both lights, because a previous start animation
        // leaves the menu transparent and the lights changed.
        cgStartMenu = GetComponent<CanvasGroup>();
        cgStartMenu.alpha = 1f;

        cgLocalLight.alpha = 0f;
        cgGlobalLight.alpha = 0f;
        cgGlobalLight.blocksRaycasts = false;

        rtLocalLight = cgLocalLight.GetComponent<RectTransform>();
        rtLocalLight.sizeDelta = startSizeLocalLight;

        audioSource = GetComponent<AudioManagerElement>();

        SetUiStoryLevel(gsSettings.storyId, gsSettings.levelId);

        settingsButton.Init();

        var gameMode = (GameModeType)gsSettings.gameMode;

        var gameTime = gsSettings.gameTime;

        bugsBar.Init(GameSceneManager.GetBugsOnScene(), gameMode);

        switch (gameMode)
        {
            case GameModeType.Spawner:
                // Spawner mode asks the player to survive for gameTime seconds. Every other mode
                // shows the same smash message.
                txPlayerMessage.text = "Hold on for <color=red>" + gameTime + "</color> seconds !";
                break;
            case GameModeType.Boss:
                txPlayerMessage.text = "Smash'em all !";
                break;
            default:
                txPlayerMessage.text = "Smash'em all !";
                break;
        }

        RefreshUI();

        PlayerBackground(true);

        GameScreen.RegisterEscape(this);

        gameObject.SetActive(true);

        var level = ApplicationManager.playerSettings.GetLevelProgress(gsSettings.storyId, gsSettings.levelId);

        // The guide image opens only once per level, and only when the level has an image id. The
        // flag is set and saved inside the image callback.
        if (!level.isImageLooked && !string.IsNullOrEmpty(gsSettings.levelImageId))
        {
            ApplicationManager.GetLevelImage(gsSettings.levelImageId, delegate (Sprite image) {
                level.isImageLooked = true;
                ApplicationManager.SaveSettings();
                GameScreen.instance.levelGuideWindow.Show(storyId, levelId, image);
            });
        }

        // The hint appears only on the very first level, after 5 seconds, unless StartGame cancels
        // it first.
        if (storyId == 0 && levelId == 0)
        {
            startHintCoroutine = StartCoroutine(ShowStartHint());
        }
    }

    public void RefreshUI()
    {
        RefreshUiUserGold();

        gameToolsPanel.Init();
    }

    public void BuyGold(int id)
    {
        IAPManager.BuyGold(id, delegate {
            animatedCoin.SetActive(true);
        });
    }

    public void PlayerBackground(bool value)
    {
        if (value)
        {
            backgroundSoundCoroutine = StartCoroutine(PlayBackgroundSound());
        }
        else
        {
            if (backgroundSoundCoroutine != null)
            {
                StopCoroutine(backgroundSoundCoroutine);
                backgroundSoundCoroutine = null;
            }
            // Stopping the loop alone would leave an already playing clip running, so all sounds
            // are stopped as well.
            audioSource.StopAllSounds();
        }
    }

    public void EscapeHandler()
    {
        GameScreen.UnRegisterEscape(this);
        GameScreen.instance.BackToMainMenu();
    }

    IEnumerator ShowStartHint()
    {
        yield return new WaitForSeconds(showStartHintDelay);

        startHint.gameObject.SetActive(true);
    }

    IEnumerator ShowLightAndStartGame()
    {
        if (startHintCoroutine != null)
        {
            StopCoroutine(startHintCoroutine);
        }

        startHint.gameObject.SetActive(false);

        GameSceneManager.InitPlayerLifes();

        // If the tools panel shows a different smasher from the saved one, it is switched back and
        // the animation waits half a second before continuing.
        if (gameToolsPanel.currentSmasherId != ApplicationManager.playerSettings.currentSelectedSmasher)
        {
            gameToolsPanel.SelectSmasherById(ApplicationManager.playerSettings.currentSelectedSmasher);
            yield return new WaitForSeconds(smasherReturnDelay);
        }

        // From here on, the global light catches pointer raycasts for the rest of the transition.
        cgGlobalLight.blocksRaycasts = true;

        if (ApplicationManager.playerSettings.AdvancedLife)
        {
            animatedHeart.SetActive(true);
        }

        yield return StartCoroutine(DropTopPanel());

        if (ApplicationManager.playerSettings.AdvancedLife)
        {
            playerLifeBar.SetActive(true);
        }

        // The local light's fade and resize run in parallel and are not awaited. The global light
        // starts fading in 0.1 seconds later.
        StartCoroutine(ShowLocalLight());
        StartCoroutine(ResizeLocalLight());

        yield return new WaitForSeconds(startGlobalLightTime);

        yield return StartCoroutine(ShowGlobalLight());

        // The menu turns transparent while the global light is opaque. The light then fades out at
        // 5 per second, about 0.2 seconds, to reveal the scene.
        yield return StartCoroutine(HideStarMenu());

        if (ApplicationManager.playerSettings.AdvancedPoison)
        {
            animatedSpray.SetActive(true);
        }

        playerLifeBar.SetActive(false);

        // No yield follows the deactivation, so StartRound is still reached in this same step.
        gameObject.SetActive(false);

        GameSceneManager.StartRound();
    }

    IEnumerator DropTopPanel()
    {
        float dTime = 0;

        goCoins.SetActive(false);
        
        // The movement accelerates. The step is 0 on the first frame and grows by about 8.3 units
        // per frame at 60 fps. Starting from y = 0, the panel passes 800 after 15 frames (8.33 ×
        // (0 + 1 + … + 14) ≈ 875).
        while (rtHeadPanel.localPosition.y < headPanelHideDistanceY)
        {
            yield return new WaitForEndOfFrame();
            var newPosition = new Vector2(rtHeadPanel.localPosition.x, rtHeadPanel.localPosition.y + dTime);
            rtHeadPanel.localPosition = newPosition;
            dTime += Time.deltaTime * headPanelHideSpeed;
        }
    }

    IEnumerator ShowLocalLight()
    {
        float dTime = 0;

        while (cgLocalLight.alpha < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            // Each frame writes the previous frame's dTime, so at speed 2 the alpha climbs from 0
            // to 1 in about half a second.
            cgLocalLight.alpha = dTime;
            dTime += Time.deltaTime * showLocalLightSpeed;
        }
    }

    IEnumerator ResizeLocalLight()
    {
        float dTime = 0;

        while (dTime < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            rtLocalLight.sizeDelta = Vector3.Lerp(startSizeLocalLight, endSizeLocalLight, dTime);
            dTime += Time.deltaTime * resizeLocalLightSpeed;
        }
    }

    IEnumerator ShowGlobalLight()
    {
        float dTime = 0;

        while (dTime < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            cgGlobalLight.alpha = dTime;
            dTime += Time.deltaTime * showLocalLightSpeed;
        }
    }

    IEnumerator HideStarMenu()
    {
        float dTime = 1.0f;
        cgStartMenu.alpha = 0f;

        while (cgGlobalLight.alpha > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            cgGlobalLight.alpha = dTime;
            dTime -= Time.deltaTime * hideGlobalLightSpeed;
        }
    }

    IEnumerator PlayBackgroundSound()
    {
        float repeatTime = startSoundTime;

        while (gameObject.activeSelf)
        {
            int nextClip;

            if (gameSceneSettings.gameMode != (int)GameModeType.Boss)
            {
                // Random.Range with int arguments excludes its upper bound. Normal levels
                // therefore pick any clip except the last, which only boss levels play.
                nextClip = Random.Range(0, audioSource.sounds.Length - 1);
            }
            else
            {
                nextClip = audioSource.sounds.Length - 1;
            }

            // The first clip waits 2 seconds. Each later wait is the previous clip's length plus
            // up to 5 random seconds.
            yield return new WaitForSeconds(repeatTime);
            repeatTime = audioSource.GetClipTime(nextClip) + Random.Range(0f, soundRepeatTimeDiff);

            // This is checked again after the wait, because the menu may have been hidden in the
            // meantime.
            if (gameObject.activeSelf)
            {
                audioSource.Play(nextClip);
            }
        }
    }
}
