/*
 * A single heart icon that can be flagged as lost, which starts a blink on its Image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Life : MonoBehaviour
{
    public bool isLost;
    [HideInInspector]
    public Image sRenderer;
    // blink damaged Heart
    float alphaDelta;
    float alphaTime = 1.5f;
    float alphaSpeed = 10;
    float alphaAmplitude = 0.5f;

    private void Awake()
    {
        sRenderer = GetComponent<Image>();
    }

    Color GetTransparent(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public void LostLife()
    {
        isLost = true;
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        while (alphaDelta < alphaTime)
        {
            yield return new WaitForEndOfFrame();
            // Alpha = 0.5 + 0.5·cos(10·t) swings between 1 and 0 with a period of about 0.63 s.
            // Over the 1.5 s run that is a little over two blinks, starting fully opaque.
            float newAlpha = alphaAmplitude + Mathf.Cos(alphaDelta * alphaSpeed) * alphaAmplitude;
            sRenderer.color = GetTransparent(sRenderer.color,newAlpha);
            alphaDelta += Time.deltaTime;
        }
    }
}
