/*
 * Pops up a "Victory!" or "No more lives!" label with a matching sound, grows it from zero to full
 * size, holds it for a second, hides it and then calls the supplied callback. Between uses the
 * label stays invisible at zero scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelOverMessage : MonoBehaviour
{
    public static LevelOverMessage instance;

    Text txMessage;
    AudioManagerElement audioSource;
    Callback callback;
    Vector3 startSize = Vector3.zero;
    Vector3 endSize = Vector3.one;
    float resizeSpeed = 2;
    float endDelayTime = 1;

    private void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioManagerElement>();
        txMessage = GetComponent<Text>();
        txMessage.transform.localScale = startSize;
    }

    /// <summary>
    /// callback must not be null, because ScaleText invokes it at the end without a check.
    /// </summary>
    public static void Show(bool isGameOver, Callback callback)
    {
        instance.callback = callback;
        if (isGameOver)
        {
            instance.audioSource.Play(0);
            instance.txMessage.text = "No more lives!";
        }
        else
        {
            instance.audioSource.Play(1);
            instance.txMessage.text = "Victory!";
        }
    
        instance.txMessage.transform.localScale = instance.startSize;
        instance.StartCoroutine(instance.ScaleText());
    }

    IEnumerator ScaleText()
    {
        float dTime = 0;
        // Vector3.Lerp clamps t, so the scale reaches exactly 1 and ends the loop; at resizeSpeed
        // 2 that takes about half a second.
        while (txMessage.transform.localScale.x < Vector3.one.x)
        {
            yield return new WaitForEndOfFrame();
            txMessage.transform.localScale = Vector3.Lerp(startSize, endSize, dTime);
            dTime += Time.deltaTime * resizeSpeed;
        }

        yield return new WaitForSeconds(endDelayTime);
        txMessage.transform.localScale = startSize;
        callback();
    }
}
