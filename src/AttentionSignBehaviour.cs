/*
 * A warning sign that, on Show, plays its sound and runs two coroutines together. One blinks its
 * alpha; the other shrinks it from scale 4 to 0.6, pulses it, then shrinks it to nothing and
 * destroys it. The time counters are fields that get used up, so each instance shows only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttentionSignBehaviour : MonoBehaviour
{
    float startAlpha;
    float showTime = 1;
    float showTimes = 4;
    float showTimeSpeed = 4;
    float amplitude = 0.5f;
    float[] scalesTimeSpeed = new float[] { 6f, 4, 1f };
    float scaleTimes = 3.5f;
    float scaleTime = 0.7f;
    float scaleAmplitude = 0.15f;
    float[] scales = new float[] { 4f, 0.6f, 0f };
    SpriteRenderer sRenderer;

    public void Show(Vector3 position)
    {
        transform.position = ApplicationManager.CalculateSignPostion(position);
        sRenderer = GetComponent<SpriteRenderer>();
        AudioManagerElement audio = GetComponent<AudioManagerElement>();

        if (audio)
        {
            audio.Play(0);
        }

        // startAlpha is not assigned anywhere, so the sign begins at alpha 0.
        sRenderer.color = GetTransparent(sRenderer.color, startAlpha);
        transform.localScale = GetSizeFromScales(0);

        StartCoroutine(ShowSign());
        StartCoroutine(ResizeSign());
    }

    Color GetTransparent(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    Vector3 GetSizeFromScales(int index)
    {
        return Vector3.one * scales[index];
    }

    Vector3 GetScale(float scale)
    {
        return Vector3.one * scale;
    }

    IEnumerator ShowSign()
    {
        while(showTime < showTimes)
        {
            yield return new WaitForEndOfFrame();
            showTime += Time.deltaTime;
            // Alpha swings between 0 and 1 while showTime runs from 1 to 4, giving about three
            // seconds of blinking, after which the sign turns solid white.
            float alpha = amplitude + Mathf.Cos(showTime * showTimeSpeed) * amplitude;
            sRenderer.color = GetTransparent(sRenderer.color, alpha);
        }

        sRenderer.color = Color.white;
    }

    IEnumerator ResizeSign()
    {
        transform.localScale = GetSizeFromScales(0);
        float size = transform.localScale.x;
        while (transform.localScale.x > GetSizeFromScales(1).x)
        {
            yield return new WaitForEndOfFrame();
            // At 6 units per second, the drop from 4 to 0.6 takes about 0.57 seconds.
            size -= Time.deltaTime * scalesTimeSpeed[0];
            transform.localScale = GetScale(size);
        }

        while(scaleTime < scaleTimes)
        {
            yield return new WaitForEndOfFrame();
            // The scale pulses 0.15 either side of 0.6 while scaleTime runs from 0.7 to 3.5, about
            // 2.8 seconds.
            float reSize = scales[1] + Mathf.Cos(scaleTime * scalesTimeSpeed[1]) * scaleAmplitude;
            transform.localScale = GetScale(reSize);
            scaleTime += Time.deltaTime;
        }

        while (transform.localScale.x > GetSizeFromScales(2).x)
        {
            yield return new WaitForEndOfFrame();
            // The shrink resumes from the size left by the first phase, not the last pulse, and
            // reaches zero in about 0.6 seconds; destroying the object also ends any blink still
            // running.
            size -= Time.deltaTime * scalesTimeSpeed[2];
            transform.localScale = GetScale(size);
        }

        Destroy(gameObject);
    }
}
