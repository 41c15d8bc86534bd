/*
 * A heart sign that plays its sound on Start and then runs one chain: it rises 0.25 units, rocks
 * its two halves in mirror image, blinks their alpha and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeartSignBehaviour : MonoBehaviour
{
    public Transform[] heartHalfs;
    float showTime = 1;
    float showTimes = 2.3f;
    float showTimeSpeed = 4;
    float amplitude = 0.5f;
    float posTimeSpeed = 1f;
    float liftY = 0.25f;
    float angleLimit = 25f;
    float angleTimeLimit = 1.7f;
    float angleRepeatTime = 1f;
    float angleRepeatSpeed = 2f;

    private void Start()
    {
        AudioManagerElement audio = GetComponent<AudioManagerElement>();

        if (audio)
        {
            audio.Play(0);
        }

        // Show recomputes the position from the current one through ApplicationManager.
        Show(transform.position);
    }

    public void Show(Vector3 position)
    {
        transform.position = ApplicationManager.CalculateSignPostion(position);
        StartCoroutine(ReformSign());
    }

    Color GetTransparent(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    Vector3 GetScale(float scale)
    {
        return Vector3.one * scale;
    }

    IEnumerator ShowSign()
    {
        while (showTime < showTimes)
        {
            yield return new WaitForEndOfFrame();
            showTime += Time.deltaTime;
            float alpha = amplitude + Mathf.Cos(showTime * showTimeSpeed) * amplitude;

            foreach(Transform half in heartHalfs)
            {
                SpriteRenderer ren = half.GetComponent<SpriteRenderer>();
                ren.color = GetTransparent(ren.color, alpha);
            }
        }
    }

    IEnumerator ReformSign()
    {
        float targetPosition = transform.localPosition.y + liftY;

        // Translate moves upward in local space at posTimeSpeed, so the 0.25 rise takes about a
        // quarter of a second.
        while (transform.localPosition.y < targetPosition)
        {
            yield return new WaitForEndOfFrame();
            transform.Translate(Vector3.up * posTimeSpeed * Time.deltaTime);
        }

        // angleRepeatTime runs from 1 to 1.7; heartHalfs needs at least two entries, the first
        // turned by minus the angle and the second by plus it.
        while(angleRepeatTime < angleTimeLimit)
        {
            yield return new WaitForEndOfFrame();
            angleRepeatTime += Time.deltaTime;

            float angleSize = Mathf.Cos(angleRepeatTime * angleRepeatSpeed) * angleLimit;
            heartHalfs[0].localRotation = Quaternion.AngleAxis(-angleSize, Vector3.forward);
            heartHalfs[1].localRotation = Quaternion.AngleAxis(angleSize, Vector3.forward);
        }

        // Waiting on ShowSign holds off Destroy until the blink ends; showTime stops near 2.3,
        // where the cosine is close to minus one, so the halves end almost transparent.
        yield return StartCoroutine(ShowSign());

        Destroy(gameObject);
    }
}
