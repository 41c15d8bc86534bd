/*
 * Shakes the object it sits on by jittering its local position around a rest position for a given
 * time, reached through one static instance set in Awake.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    static CameraShake instance;

    Vector3 startPosition;
    Coroutine shaking;

    void Awake()
    {
        instance = this;
    }

    public static void Shake(float duration, float power)
    {
        // A new shake stops the running one but keeps the rest position saved when the first
        // began, so overlapping shakes never drift.
        if (instance.shaking != null)
        {
            instance.StopCoroutine(instance.shaking);
        }
        else
        {
            instance.startPosition = instance.transform.localPosition;
        }

        instance.shaking = instance.StartCoroutine(instance.ShakeCamera(duration, power));
    }

    IEnumerator ShakeCamera(float duration, float power)
    {
        float dTime = 0;

        while (dTime < duration)
        {
            transform.localPosition = startPosition + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);
            dTime += Time.deltaTime;
            yield return null;
        }

        // Restoring and clearing shaking lets the next Shake take a fresh rest position.
        transform.localPosition = startPosition;
        shaking = null;
    }
}
