/*
 * Switches the bottom area of the main screen between a logo and a level statistics panel, fading
 * one in and the other out. Selecting a level whose progress counts as played shows its
 * statistics. Otherwise, and whenever ShowCurrentLogo is called, the logo comes back. All three
 * groups start transparent and inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MSBottomPanel : MonoBehaviour
{
    public CanvasGroup logo;
    public CanvasGroup starsInfo;
    public CanvasGroup stats;

    private MSStatisticPanel statsInfo;

    /// <summary>
    /// A fade-in takes about 0.83 seconds at 1.2 per second, and a fade-out about 0.33 seconds at 3
    /// per second.
    /// </summary>
    const float alphaShowSpeed = 1.2f;
    const float alphaHideSpeed = 3.0f;

    Level currentLevelProgress;
    GameSceneSettings currentLevelSettings;

    void Awake()
    {

        logo.alpha = 0.0f;
        starsInfo.alpha = 0.0f;
        stats.alpha = 0.0f;

        statsInfo = stats.GetComponent<MSStatisticPanel>();

        logo.gameObject.SetActive(false);
        starsInfo.gameObject.SetActive(false);
        stats.gameObject.SetActive(false);

        ShowCurrentLogo();
    }

    void ShowLogo(bool value)
    {
        if (value)
        {
            // The active checks stop a second fade-in from starting on a group that is already
            // shown, and skip hiding a group that is already inactive.
            if (!logo.gameObject.activeInHierarchy)
            {
                StartCoroutine(Show(logo));
            }
        }
        else
        {
            if (logo.gameObject.activeInHierarchy)
            {
                StartCoroutine(Hide(logo));
            }
        }
    }

    void ShowStats(bool value)
    {
        if (value)
        {
            // This stays null until ShowCurrentStats sets it. The statistics content is refreshed
            // even when the panel is already visible.
            if (currentLevelProgress != null)
            {
                statsInfo.Init(currentLevelProgress, currentLevelSettings.gameMode);
            }

            if (!stats.gameObject.activeInHierarchy)
            {
                StartCoroutine(Show(stats));
            }
        }
        else
        {
            if (stats.gameObject.activeInHierarchy)
            {
                StartCoroutine(Hide(stats));
            }
        }
    }

    public void ShowCurrentStats(int storyId, int levelId)
    {
        currentLevelProgress = ApplicationManager.playerSettings.GetLevelProgress(storyId, levelId);
        currentLevelSettings = ApplicationManager.GetLevel(storyId, levelId);

        if (currentLevelProgress.isLevelPlayed())
        {
            ShowStats(true);
            ShowLogo(false);
        }
        else
        {
            ShowStats(false);
            ShowLogo(true);
        }
    }

    public void ShowCurrentLogo()
    {
        ShowLogo(true);
        ShowStats(false);
    }
    IEnumerator Show(CanvasGroup target)
    {
        // The group is activated first so the fade is visible. Hide, in turn, deactivates only
        // after alpha reaches 0.
        target.gameObject.SetActive(true);

        while (target.alpha < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            target.alpha += Time.deltaTime * alphaShowSpeed;
        }
    }

    IEnumerator Hide(CanvasGroup target)
    {
        while (target.alpha > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            target.alpha -= Time.deltaTime * alphaHideSpeed;
        }

        target.gameObject.SetActive(false);
    }
}
