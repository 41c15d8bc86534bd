/*
 * Fills one end-of-level result panel from a LevelResult. It counts the win or loss for ads,
 * writes the stage, time, kills and accuracy, colors the accuracy by grade, picks which navigation
 * buttons to show and animates the stars from the remaining lives. For a won boss level it also
 * shows the end image. ShowIntersitial reads the result stored by Show, so Show must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultBar : MonoBehaviour
{
    [Header("Settings")]
    public StarsBar starsBar;
    public Text txStoryLevel;
    public Text txTime;
    public Text txKills;
    public Text txAccuracy;
    public GameObject btnNext;
    public GameObject btnFinish;
    public GameObject btnReplay;
    public GameObject btnSkip;
    private LevelResult result;
    Color[] colors = new Color[] { Color.red, Color.yellow, Color.green };

    public void Show(LevelResult result)
    {
        this.result = result;
        if (result.resultIsGameOver)
        {
            AdsManager.IncreaseLoses();
        }
        else
        {
            AdsManager.IncreaseWins();
        }

        string stage = (result.currentStory + 1).ToString();
        // Story 0 with level 2 gives "STAGE 1-3"; a negative level index drops the suffix and
        // gives "STAGE 1".
        string level = (result.currentLevel >= 0) ? "-" + (result.currentLevel + 1) : string.Empty;
        txStoryLevel.text = "STAGE " + stage + level;
        txTime.text = result.resultTimeString;
        // Spawner mode shows only kills, e.g. "12"; other modes show kills over spawned, e.g.
        // "12/20".
        txKills.text = result.resultKills + ((result.gameMode == GameModeType.Spawner) ? string.Empty : "/" + result.resultSpawned);
        txAccuracy.text = result.resultAccuracy.ToString() + "%";

        // Accuracy maps onto 0–3 and is truncated: 20% gives 0.6, which is red; 50% gives 1.5,
        // which is yellow; 80% gives 2.4, which is green. 100% gives 3, which the clamp turns into
        // index 2.
        float colorTime = Mathf.Lerp(0, colors.Length, result.resultAccuracy / 100f);
        int gradeIndex = Mathf.Clamp(((int)colorTime), 0, (colors.Length - 1));    
        txAccuracy.color = colors[gradeIndex];
        // Red time marks a lost Spawner-mode level.
        txTime.color = (result.resultIsGameOver && result.gameMode == GameModeType.Spawner) ? Color.red : Color.white;

        Level levelProgress = ApplicationManager.playerSettings.GetNextLevelProgress(result.currentStory, result.currentLevel);
        GameSceneSettings nextLevelSettings = ApplicationManager.GetNextLevel(result.currentStory, result.currentLevel);
        bool isAvailable = levelProgress != null && !levelProgress.isLock;
        // Finish appears only when there is no next level and nothing is unlocked; Replay takes
        // Next's place whenever the next level isn't available.
        bool isFinish = (nextLevelSettings == null && !isAvailable);
        btnNext.SetActive(isAvailable);
        if (btnReplay)
            btnReplay.SetActive(!isAvailable);
        if (btnFinish)
            btnFinish.SetActive(isFinish);
        if (btnSkip)
            btnSkip.SetActive(AdsManager.GetVideoButtonAvailable());
        gameObject.SetActive(true);

        if (starsBar != null)
            starsBar.Show(result.resultLifes);

        if (result.gameMode == GameModeType.Boss && !result.resultIsGameOver)
        {
            // The guide window opens from within the image callback, once the image is provided.
            ApplicationManager.GetLevelImage(StartMenu.gameSceneSettings.levelEndImageId, (img) =>
            {
                GameScreen.instance.levelGuideWindow.Show(StartMenu.storyId, StartMenu.levelId, img, false);
            });
        }

    }

    public void ShowIntersitial()
    {
        if (result.resultIsGameOver)
        {
            AdsManager.ShowIntersitialLevelLose();
        }
        else
        {
            AdsManager.ShowIntersitialLevelWin();
        }
    }
}
