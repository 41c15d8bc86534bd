/*
 * End-of-level screen singleton. Show opens it with either the victory bar or the game-over bar,
 * logs the outcome to analytics and registers for the escape key, which leads back to the main
 * menu. A rating prompt appears on the first level of any stage after the first, unless that level
 * is a replay.
 */
using UnityEngine;

public class FinishMenu : MonoBehaviour, IEscapeHandler
{
    public static FinishMenu instance;

    [Header("Settings")]
    public ResultBar VictoryBar;
    public ResultBar GameOverBar;
    public RateUs RateWindow;

    private AudioManagerElement audioSource;

    private void Awake()
    {
        instance = this;
        // Hidden at startup; Show is what turns it back on.
        gameObject.SetActive(false);
        transform.localPosition = Vector3.zero;
        audioSource = GetComponent<AudioManagerElement>();
    }

    public static void Show(LevelResult result)
    {
        instance.gameObject.SetActive(true);
        instance.GameOverBar.gameObject.SetActive(false);
        instance.VictoryBar.gameObject.SetActive(false);
        if (result.resultIsGameOver)
        {
            instance.GameOverBar.Show(result);
            // Story and level indices are zero-based, so analytics receives each of them plus one.
            AmplitudeAnalytics.EventLevelEndLose((result.currentStory + 1), (result.currentLevel + 1));
        }
        else
        {
            // The sound plays only on victory.
            instance.audioSource.Play(0);
            instance.VictoryBar.Show(result);
            AmplitudeAnalytics.EventLevelEndVictory((result.currentStory + 1), (result.currentLevel + 1), result.resultLifes);
        }
        GameScreen.RegisterEscape(instance);

        if (ApplicationManager.currentStoryId != 0 && ApplicationManager.currentLevelId == 0 && !ApplicationManager.isLevelReplayed) 
        {
            instance.RateWindow.Show();
        }
    }

    public void EscapeHandler()
    {
        GameScreen.UnRegisterEscape(this);
        GameScreen.instance.BackToMainMenu();
    }
}
