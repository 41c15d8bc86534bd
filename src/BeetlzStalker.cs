/*
 * Fades the bug's sprites in and out once Init has run. Init collects the renderers active at that
 * moment and picks a random starting phase from startHides, so bugs don't all pulse in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeetlzStalker : MonoBehaviour, BeetlzIAbility {

    [Header("Settings")]
    public float[] startHides = { 0, 0.3f, 0.7f, 1f };
    public float hideTime = 4;

    private float repeatTime;
    private float amplitude = 0.5f;
    private bool isInit;
    private List<SpriteRenderer> bodyParts = new List<SpriteRenderer>();

    private void Hide() {
        repeatTime += Time.deltaTime;
        // Alpha runs from 0 to 1 as 0.5 + cos(t*4)*0.5; with hideTime 4, a full cycle takes about
        // 1.57 s.
        float alpha = amplitude + Mathf.Cos(repeatTime * hideTime) * amplitude;

        foreach(var body in bodyParts) {
            body.color = new Color(body.color.r, body.color.g, body.color.b, alpha);
        }
    }

    private void Update() {
        if (isInit) {
            Hide();
        }
    }

    public void Init() {
        repeatTime = startHides[Random.Range(0, startHides.Length)];

        var renderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (var render in renderers) {
            // Renderers inactive at Init are never faded, even if they are shown later.
            if (render.gameObject.activeInHierarchy) {
                bodyParts.Add(render);
            }
        }

        isInit = true;
    }

    public void OnBugDead(Transform transform) {}
}
