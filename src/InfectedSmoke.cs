/*
 * A smoke burst that plays a flip-book of the anim object's children and, when a fog child is set,
 * grows, spins and fades that fog before destroying itself. Show must run first: it copies the
 * given transform's local position, sets the fog's target scale to four times that transform's
 * scale and collects the frames. Growth, rotation and the first alpha rise run in parallel. The
 * fade-out starts only after growth ends, and destroying the object stops the endless rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfectedSmoke : MonoBehaviour
{
    public Transform anim;
    public Transform fog;

    private SpriteRenderer fogRenderer;
    private Vector3 fogGrowScale;
    /// <summary>
    /// FogGrowAnimation and FogRotation both add to this counter, so growth runs about twice as
    /// fast as fogGrowspeed alone would give, and the spin angle continues from the shared value.
    /// </summary>
    private float fogDeltaTime;
    private GameObject[] gObjects;
    private AudioManagerElement audioSource;

    float fogGrowspeed = 1f;
    float sizeMultiplier = 4f;
    public float[] fogAlphaSpeed = new float[] { 2f, 0.5f };
    /// <summary>
    /// The current fog alpha, shared by both FogChangeAlpha passes: it rises from 0.3 to 0.8, then
    /// the fade-out lowers it from there to 0.
    /// </summary>
    float fogAlphaDelta = 0.3f;
    float[] fogAlphaScale = new float[] { 0.8f, 0 };
    float fogRotationSpeed = 50f;
    float showSpeed = 0.07f;

    public void Show(Transform tf)
    {
        transform.localPosition = tf.localPosition;
        fogGrowScale = tf.localScale * sizeMultiplier;
        audioSource = GetComponent<AudioManagerElement>();
        if(fog != null)
            fogRenderer = fog.GetComponent<SpriteRenderer>();

        gObjects = new GameObject[anim.childCount];
        for(int i = 0; i < anim.childCount; i++)
        {
            gObjects[i] = anim.GetChild(i).gameObject;
        }
        audioSource.Play(0);
        StartCoroutine(StartAnimation());
    }

    [ContextMenu("Show")]
    void ShowSmoke()
    {
        Show(transform);
    }

    Color GetTransparent(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    IEnumerator StartAnimation()
    {
        if(fog != null)
        {
            StartCoroutine(PickAnimation());
            StartCoroutine(FogRotation());
            StartCoroutine(FogChangeAlpha(fogAlphaSpeed[0], fogAlphaScale[0], true));
            yield return StartCoroutine(FogGrowAnimation());

            yield return StartCoroutine(FogChangeAlpha(fogAlphaSpeed[1], fogAlphaScale[1], false));
        }
        else
        {
            yield return StartCoroutine(PickAnimation());
        }
        
        Destroy(gameObject);
    }

    IEnumerator PickAnimation()
    {
        foreach(GameObject gObj in gObjects)
        {
            gObj.SetActive(true);
            // Each child is shown alone for showSpeed seconds, so five children take about 0.35
            // seconds.
            yield return new WaitForSeconds(showSpeed);
            gObj.SetActive(false);
        }      
    }

    IEnumerator FogGrowAnimation()
    {
        while(fogDeltaTime < 1)
        {
            yield return new WaitForEndOfFrame();
            // The scale is set before the counter advances, so the last scale written is just
            // under the full target.
            fog.localScale = Vector3.Lerp(Vector3.zero, fogGrowScale, fogDeltaTime);
            fogDeltaTime += Time.deltaTime * fogGrowspeed;
        }
    }

    IEnumerator FogRotation()
    {
        while(true)
        {
            yield return new WaitForEndOfFrame();
            fogDeltaTime += Time.deltaTime;
            fog.localRotation = Quaternion.AngleAxis(fogDeltaTime * fogRotationSpeed, Vector3.forward);
        }
    }

    IEnumerator FogChangeAlpha(float speed, float scale, bool isGrow)
    {
        if(isGrow)
        {
            while (fogAlphaDelta < scale)
            {
                yield return new WaitForEndOfFrame();
                fogRenderer.color = GetTransparent(fogRenderer.color, fogAlphaDelta);
                fogAlphaDelta += Time.deltaTime * speed;
            }
        }
        else
        {
            while (fogAlphaDelta > scale)
            {
                yield return new WaitForEndOfFrame();
                fogRenderer.color = GetTransparent(fogRenderer.color, fogAlphaDelta);
                fogAlphaDelta -= Time.deltaTime * speed;
            }
        }
    }
}
