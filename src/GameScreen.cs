/*
 * Holds the in-game UI through a static instance and a static stack of Escape handlers; an Escape
 * press seen in Update goes only to the newest handler. The button methods forward to the
 * application, scene, ads and audio managers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameScreen : MonoBehaviour
{
    public static GameScreen instance;

    /// <summary>
    /// Static, so it outlives the screen; SelfDestroy clears it so panels registered during one
    /// level don't receive Escape in the next.
    /// </summary>
    static List<IEscapeHandler> _handlers = new List<IEscapeHandler>();

    public StartMenu startMenu;
    public PauseMenu pauseMenu;
    public LevelGuideWindow levelGuideWindow;

    void Awake()
    {
        instance = this;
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
        // List.Remove drops only the first match, so a handler registered twice needs two
        // removals.
        _handlers.Remove(handler);
    }

    public static void Init(GameSceneSettings gsSettings)
    {
        // Needs Awake to have set instance first, or this throws NullReferenceException.
        instance.startMenu.Show(gsSettings);
    }

    public static void SelfDestroy()
    {
        _handlers.Clear();
        Destroy(instance.gameObject);
    }

    public void BackToMainMenu()
    {
        ApplicationManager.ShowMainMenu();
    }

    public void PauseGame(bool value)
    {
        GameSceneManager.SetPause(value);
        pauseMenu.Show(value);
    }

    public void NextLevel()
    {
        ApplicationManager.PlayNextGameScene();
    }

    public void ReplayLevel()
    {
        ApplicationManager.ReplayGameScene();
    }

    public void SkipLevel()
    {
        AdsManager.ShowVideoAds();
    }

    public void SetMusic(bool value)
    {
        // True means muted, matching the flag's name.
        AudioManager.isMusicMute = value;
        Debug.Log("Music is mute: " + AudioManager.isMusicMute);
    }

    public void SetSound(bool value)
    {
        AudioManager.isSoundMute = value;
        Debug.Log("Sound is mute: " + AudioManager.isSoundMute);
    }
}
