/*
 * A wreck mark that copies a given transform's local scale, position and rotation, waits a random
 * 5 to 8 seconds, then fades its two sprites to transparent and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeadSpot : MonoBehaviour
{
    public SpriteRenderer blow;
    public SpriteRenderer chest;

    private float minDestroyTime = 5f;
    private float maxDestroyTime = 8f;
    private float destroySpeed = 0.2f;

    [ContextMenu("df")]
    void Run()
    {
        Init(transform);
    }

    public void Init(Transform parentTf)
    {
        transform.localScale = parentTf.localScale;
        transform.localPosition = parentTf.localPosition;
        transform.localRotation = parentTf.localRotation;

        float destroyTime = Random.Range(minDestroyTime, maxDestroyTime);

        StartCoroutine(DestroyObject(destroyTime));
    }

    IEnumerator DestroyObject(float destroyTime)
    {
        yield return new WaitForSeconds(destroyTime);
        Color targetColor = Color.white;
        // Starting from opaque white and losing 0.2 alpha per second, the fade lasts about 5
        // seconds and overrides any tint on both sprites.
        while (targetColor.a > 0)
        {
            yield return null;
            targetColor.a -= Time.deltaTime * destroySpeed;
            blow.color = targetColor;
            chest.color = targetColor;
        }

        Destroy(gameObject);
    }
}
