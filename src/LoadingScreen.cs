/*
 * Provides a single full-screen cover that fades in, can brighten its image from black to white,
 * and then runs a callback; Hide reverses those steps and deactivates the cover. The static Show
 * and Hide work through the instance set in Awake, so Awake must run before either is called. The
 * isLoading flag links them: Show is ignored while an earlier show is still running, and the hide
 * coroutine waits for that flag to clear, so a Hide issued in the middle of a show only starts
 * once the show has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LoadingScreen : MonoBehaviour
{
    public GameObject goBackground;
    Image imgBackground;
    CanvasGroup cgBackground;

    public static LoadingScreen instance;

    /// <summary>
    /// At 3 units per second, each fade phase takes about a third of a second.
    /// </summary>
    float animSpeed = 3.0f;
    bool showLoading = true;
    bool isLoading;

    void Awake()
    {
        instance = this;
        imgBackground = goBackground.GetComponent<Image>();
        cgBackground = goBackground.GetComponent<CanvasGroup>();
    }

    /// <summary>
	/// Show Loading Screen
	/// </summary>
	public static void Show(bool showLoading = true, Callback callback = null)
    {
        if (instance.isLoading == true)
        {
            // donothing, режим загрузки уже включен, нужно подождать окончания прерыдущей загрузки
            return;
        }

        instance.isLoading = true;

        instance.showLoading = showLoading;
        // The cover starts black and fully transparent. The show coroutine raises the group alpha
        // first and only then whitens the image.
        instance.imgBackground.color = Color.black;
        instance.cgBackground.alpha = 0.0f;

        instance.gameObject.SetActive(true);
        instance.ShowOrHide(true, callback);
    }

    public static void Hide(bool showLoading = true, Callback callback = null)
    {
        // Hide forces full opacity whatever the current alpha is. With showLoading off, the image
        // snaps to black, so only the alpha fade runs.
        instance.cgBackground.alpha = 1.0f;
        instance.showLoading = showLoading;

        if (instance.showLoading == false)
        {
            instance.imgBackground.color = Color.black;
        }

        instance.ShowOrHide(false, callback);
    }

    void ShowOrHide(bool value, Callback callback)
    {
        if (value == true)
        {
            StartCoroutine(showIEnum(callback));
        }
        else
        {
            StartCoroutine(hideIEnum(callback));
        }
    }

    IEnumerator showIEnum(Callback callback)
    {
        while (cgBackground.alpha < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            cgBackground.alpha += Time.deltaTime * animSpeed;
        }

        if (instance.showLoading == true)
        {
            while (imgBackground.color != Color.white)
            {
                yield return new WaitForEndOfFrame();
                // All three channels follow the red channel and are clamped to 1, so the color
                // lands exactly on white and the equality test can end the loop.
                float color = Mathf.Clamp01(imgBackground.color.r + Time.deltaTime * animSpeed);
                Color newColor = new Color(color, color, color);
                imgBackground.color = newColor;
            }
        }

        // The flag is cleared before the callback runs, so a waiting hide coroutine can proceed
        // and a new Show is accepted.
        isLoading = false;

        if (callback != null)
        {
            callback();
        }
    }
    IEnumerator hideIEnum(Callback callback)
    {
        while (isLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        if (instance.showLoading)
        {
            while (imgBackground.color != Color.black)
            {
                yield return new WaitForEndOfFrame();
                float color = Mathf.Clamp01(imgBackground.color.r - Time.deltaTime * animSpeed);
                Color newColor = new Color(color, color, color);
                imgBackground.color = newColor;
            }
        }

        while (cgBackground.alpha > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            cgBackground.alpha -= Time.deltaTime * animSpeed;
        }

        instance.gameObject.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }
}
