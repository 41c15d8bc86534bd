/*
 * Runs the level-selection screen and owns a static stack of escape handlers shared with its
 * windows. Windows push themselves with RegisterEscape and pop with UnRegisterEscape, and Update
 * passes each Escape press to the most recently registered handler. Show registers the screen
 * itself as the bottom entry, so pressing Escape with no window open brings up the exit window.
 * The roulette reports story and level changes through two delegates, which update the header, the
 * gallery button and the bottom panel. StartLevel then hands off to the game screen behind the
 * loading cover.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class MainScreen : MonoBehaviour, IMenuElement, IEscapeHandler
{
    public static MainScreen instance;

    /// <summary>
    /// Static, so the list outlives any single screen; SelfDestroy clears it so that handlers from
    /// a destroyed screen are not called. Remove drops only the first matching entry.
    /// </summary>
    static List<IEscapeHandler> _handlers = new List<IEscapeHandler>();

    public MSRouletScroll roulet;
    public MSBottomPanel bottomPanel;
    Callback callback;

    OnRouletSelectStoryHandler OnStorySelected;
    OnRouletSelectLevelHandler OnLevelSelected;

    public Text txStoryNumber;
    public Text txStoryName;

    public Text txUserGold;
    public Toggle tgMusic;
    public Toggle tgSound;

    public LevelGuideWindow wndLevelGuide;
    public MSExitWindow wndExit;
    public MSGallery wndGallery;
    public MSGalleryButton btnGallery;
    public AuthorsMenu wndAuthors;

    [Header("Play button")]
    public Transform tfBtnPlay;
    public Image imgBtnPlay;
    public Color blinkColor;
    private float pumpScaler = 0.15f;
    private float pumpSpeed = 9f;
    private float pumpStartTime = 0.168323f;
    private float pumpTime = 0.5163171f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        OnStorySelected += ChangeStoryNumber;
        OnLevelSelected += CallLevelSelectedEvent;

        int lastStory = ApplicationManager.GetLastPlayedStory();
        RefreshUiUserGold();
        wndGallery.Init(ApplicationManager.GetOpenedStorysImage());

        roulet.Init(lastStory, OnLevelSelected, OnStorySelected);

        // The toggles mirror the mute flags directly, so a toggle that is on means muted.
        tgMusic.isOn = AudioManager.isMusicMute;
        tgSound.isOn = AudioManager.isSoundMute;

        // The callback given to Show runs here, so Show must be called before Start for it to
        // fire.
        if (callback != null)
        {
            callback();
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            if (_handlers.Count > 0)
            {
                _handlers.Last().EscapeHandler();
            }
        }
    }

    public static void RegisterEscape(IEscapeHandler handler)
    {
        _handlers.Add(handler);
    }
    public static void UnRegisterEscape(IEscapeHandler handler)
    {
        _handlers.Remove(handler);
    }

    public void RefreshUiUserGold()
    {
        // output
        txUserGold.text = ApplicationManager.GetPlayerGold().ToString();
    }

    void ChangeStoryNumber(int storyId)
    {
        txStoryName.text = ResourceManager.storyNames[storyId];
        txStoryNumber.text = (storyId + 1).ToString();

        int imagesCount;
        var galleryImages = ApplicationManager.GetOpenedStorysImage(storyId, out imagesCount);
        // Story index 21 uses the two-slot boss layout of the gallery button.
        if (storyId == 21)
        {
            btnGallery.InitBossImages(galleryImages, imagesCount);
        }
        else
        {
            btnGallery.InitImages(galleryImages, imagesCount);
        }

        // Scrolling to a story other than the one that holds the current selection switches the
        // bottom panel back to the logo.
        if (ApplicationManager.currentStoryId != storyId)
        {
            bottomPanel.ShowCurrentLogo();
        }
    }

    public static void ShowLevelGuideImage(int storyId, int levelId, string id)
    {
        // The guide window opens only once the sprite reaches this callback, and it is flagged as
        // opened from the main screen.
        ApplicationManager.GetLevelImage(id, delegate (Sprite image) {
            instance.wndLevelGuide.Show(storyId, levelId, image, true);
        });
    }

    public void SetMusic(bool value)
    {
        AudioManager.isMusicMute = value;
        Debug.Log("Music is mute: " + AudioManager.isMusicMute);
    }

    public void SetSound(bool value)
    {
        AudioManager.isSoundMute = value;
        Debug.Log("Sound is mute: " + AudioManager.isSoundMute);
    }

    //---------------- Play button methods ----------
    public void PumpPlayButton()
    {
    }

    public void FillProgress()
    {
        ApplicationManager.FillProgress();
    }

    public void ClearProgress()
    {
        ApplicationManager.ClearProgress();
    }

    void CallLevelSelectedEvent(int storyId, int levelId)
    {
        ApplicationManager.currentStoryId = storyId;
        ApplicationManager.currentLevelId = levelId;

        bottomPanel.ShowCurrentStats(storyId, levelId);
    }

    public void StartLevel()
    {

        // Choosing a new story
        if (ApplicationManager.currentStoryId != roulet.GetCurrentStory())
        {
            roulet.SetCurrentStory(ApplicationManager.currentStoryId);
            return;
        }

        // Choosing a level
        if (ApplicationManager.currentLevelId < 0)
        {
            return;
        }

        ApplicationManager.LoadGameScreen();
        // The main screen is destroyed only when the loading cover's show callback runs, after the
        // cover has faded in.
        LoadingScreen.Show(true, delegate { SelfDestroy(); });
    }

    public static void SelfDestroy()
    {
        _handlers.Clear();
        Destroy(instance.gameObject);
    }


    public void Show(Callback callback)
    {
        RegisterEscape(instance);

        this.callback = callback;
    }

    public void Hide(Callback callback)
    {
    }

    public void EscapeHandler()
    {
        wndExit.Show();
    }

    IEnumerator PumpButton()
    {
        // The scale is 1 - 0.15·cos(9t) for t from about 0.168 to 0.516. It is about 0.99 at the
        // start, peaks at 1.15 near t = 0.349 (where 9t = π), and ends at about 1.01, giving the
        // button one swell.
        float dTime = pumpStartTime;

        while (dTime < pumpTime)
        {
            float scalerClump = Mathf.Cos(dTime * pumpSpeed) * (-pumpScaler);
            Vector3 scale = Vector3.one + new Vector3(scalerClump, scalerClump, scalerClump);
            tfBtnPlay.localScale = scale;
            dTime += Time.deltaTime;
            yield return null;
        }
    }
}
