/*
 * Shows a level's picture and title in a window that fades in and later fades out before it
 * deactivates. Show registers the window with the main-screen or game-screen escape list, chosen
 * by its flag, which defaults to the game screen. Hide or Escape unregisters it from that same
 * list and starts the fade-out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelGuideWindow : MonoBehaviour, IEscapeHandler
{
    public Image levelImage;
    public Text txTitle;

    CanvasGroup cgWindow;
    bool isMainScreen;

    /// <summary>
    /// Alpha changes by this much per second, so a full fade takes about a quarter of a second, or
    /// roughly 15 frames at 60 fps.
    /// </summary>
    float animationSpeed = 4.0f;

    public void Hide()
    {
        if (isMainScreen == true)
        {
            MainScreen.UnRegisterEscape(this);
        }
        else
        {
            GameScreen.UnRegisterEscape(this);
        }

        ShowOrHide(false);
    }

    public void Show(int storyId, int levelId, Sprite image, bool isMainScreen = false)
    {
        // Story index 21 gets a red boss caption in place of a level number. Other stories show
        // one-based numbers: for example, storyId 2 and levelId 4 give "3.<name>" above "LEVEL 5".
        if (storyId == 21)
        {
            txTitle.text = string.Format("{0}.{1}\n{2}", (storyId + 1), ResourceManager.storyNames[storyId], "<color=red>BOSS!!!</color>");
        }
        else
        {
            txTitle.text = string.Format("{0}.{1}\nLEVEL {2}", (storyId + 1), ResourceManager.storyNames[storyId], (levelId + 1));
        }

        this.isMainScreen = isMainScreen;

        if (isMainScreen == true)
        {
            MainScreen.RegisterEscape(this);
        }
        else
        {
            GameScreen.RegisterEscape(this);
        }


        // Alpha is reset to 0 before activation so the window does not appear at full opacity
        // before the fade-in runs.
        cgWindow = GetComponent<CanvasGroup>();
        cgWindow.alpha = 0.0f;

        gameObject.SetActive(true);

        levelImage.sprite = image;

        ShowOrHide(true);
    }

    void ShowOrHide(bool value)
    {
        if (value == true)
        {
            StartCoroutine(showIEnum());
        }
        else
        {
            StartCoroutine(hideIEnum());
        }
    }

    IEnumerator showIEnum()
    {
        // The fade starts from the current alpha. Each frame writes the value computed on the
        // previous frame and then advances it, so the loop ends one frame after dTime reaches 1.
        float dTime = cgWindow.alpha;

        while (cgWindow.alpha < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            cgWindow.alpha = dTime;
            dTime += Time.deltaTime * animationSpeed;
        }
    }

    IEnumerator hideIEnum()
    {
        float dTime = cgWindow.alpha;

        while (cgWindow.alpha > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            cgWindow.alpha = dTime;
            dTime -= Time.deltaTime * animationSpeed;
        }

        gameObject.SetActive(false);
    }

    public void EscapeHandler()
    {
        Hide();
    }

}
