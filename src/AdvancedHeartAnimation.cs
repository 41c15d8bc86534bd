/*
 * Flies a heart image across the UI from its start spot to a target rect, then reveals the
 * player's bonus heart, whitens the target and plays a tinted explosion. StarPlay activates the
 * object, restores the start position and then launches the movement coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdvancedHeartAnimation : MonoBehaviour
{
    RectTransform rect;
    public Color color;
    public RectTransform target;
    public ScriptedAnimations.ScriptedSpriteAnimation explosion;
    private float moveSpeed = 2f;
    Vector2 startPosition = Vector2.zero;

    public void StarPlay()
    {
        gameObject.SetActive(true);
        SetOriginPosition();
        StartCoroutine(Animate());
    }

    private void OnDisable()
    {
        StopCoroutine(Animate());
    }

    public void SetOriginPosition()
    {
        rect = GetComponent<RectTransform>();
        // The first call caches the current position; later calls snap back to it, so a replay
        // starts from the same place.
        if (startPosition == Vector2.zero)
            startPosition = rect.position;
        rect.position = startPosition;
    }

    IEnumerator Animate()
    {
        float dTime = 0;
        // Vector2.Lerp clamps t to 1, so at moveSpeed 2 the heart reaches the target after about
        // 0.5 s and holds there until dTime passes 1.1.
        while (dTime < 1.1f) {
            rect.position = Vector2.Lerp(startPosition, target.position, dTime);
            dTime += Time.deltaTime * moveSpeed;
            yield return new WaitForEndOfFrame();
        }
        PlayerLifesBar.ShowAdvancedLife();
        target.GetComponent<Image>().color = Color.white;
        explosion.Run();
        explosion.GetComponent<Image>().color = color;
    }
}
