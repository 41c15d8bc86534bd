/*
 * Drives the startup progress bar. One coroutine fills the bar at a fixed rate, starts the game
 * load at 40 percent, and keeps filling. A second coroutine polls until the game reports that it
 * is loaded and then destroys this object, which ends both coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LogoScreen : MonoBehaviour
{
    public static LogoScreen instance;

    System.Action callback;

    public Image bar;
    public CanvasGroup fader;

    private float blankLoadSpeed = 0.5f;
    private float startGameLoading = 0.4f;
    private float maxBlankProgress = 0.9f;

    void Awake()
    {
        instance = this;
        instance.StartCoroutine(StartGame());
        instance.StartCoroutine(WaitForLoad());
    }

    public static void AddProgress(float value)
    {
        // Capped at 0.9, so only SetProgress can bring the bar to full.
        instance.bar.fillAmount = Mathf.Clamp(instance.bar.fillAmount + value, 0, instance.maxBlankProgress);
    }

    public static void SetProgress(float value)
    {
        instance.bar.fillAmount = value;
    }

    public static void SelfDestroy()
    {
        Destroy(instance.gameObject);
    }

    IEnumerator StartGame()
    {
        while (!bar.gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
        }

        // At 0.5 per second, an empty bar reaches 0.4 after about 0.8 seconds, and then LoadGame
        // is called.
        while (instance.bar.fillAmount < startGameLoading)
        {
            AddProgress(Time.deltaTime * blankLoadSpeed);
            yield return new WaitForEndOfFrame();
        }

        ApplicationManager.LoadGame();

        // AddProgress stops at 0.9, so this loop keeps running until SetProgress sets the bar to 1
        // or WaitForLoad destroys the object.
        while (instance.bar.fillAmount < 1f)
        {
            AddProgress(Time.deltaTime * blankLoadSpeed);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator WaitForLoad()
    {
        while (!ApplicationManager.isGameLoaded)
        {
            yield return new WaitForEndOfFrame();
        }

        SelfDestroy();
    }

}
