/*
 * Animates the bug's head. Update swings the two mustaches in mirror image while that is enabled.
 * ShowBigScaredEyes runs a coroutine that waits, pauses the mustaches, blinks the eyes twice,
 * plays a sound unless AdvancedPoison is set, and then calls back. StopAnimation cancels that
 * coroutine, hides the eyes and restarts the mustaches.
 */
using System.Collections;
using UnityEngine;

public class BeetlzHeadAnimation : MonoBehaviour {
    public Transform LeftMustache;
    public Transform RightMustache;
    public Transform[] Eyes;

    private bool isMustachesMove = true;

    /// <summary>
    /// This is the sine's running time and starts at 0.5. angle = sin(t*5)*20 swings ±20 degrees
    /// with a period of about 1.26 s.
    /// </summary>
    private float repeatTime = 0.5f;
    private float angleScaler = 20f;
    private float animationSpeed = 5f;

    private AudioManagerElement audioSource;
    private Coroutine showEyesCoroutine;

    private Color32 poisonedEyeColor = new Color32(0xA2, 0xCE, 0x43, 0xFF);

    private void Update() {
        if (!isMustachesMove) {
            return;
        }

        if (!LeftMustache || !RightMustache) {
            return;
        }

        repeatTime = repeatTime + Time.deltaTime;

        float angle = Mathf.Sin(repeatTime * animationSpeed) * angleScaler;

        LeftMustache.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        RightMustache.localRotation = Quaternion.AngleAxis(-angle, Vector3.forward);
    }

    public void ShowBigScaredEyes(float delay, Callback callback) {
        // The audio source is only fetched here, so ShowEyes can play its sound only after this
        // call.
        audioSource = GetComponent<AudioManagerElement>();

        if (ApplicationManager.playerSettings.AdvancedPoison) {
            foreach (var item in Eyes) {
                item.GetComponent<SpriteRenderer>().color = poisonedEyeColor;
            }
        }

        // The handle is kept so StopAnimation can cancel the sequence before it reaches the
        // callback.
        showEyesCoroutine = StartCoroutine(ShowEyes(delay, callback));
    }

    public void StopAnimation() {
        // A stopped coroutine never reaches callback(), so the caller of StopAnimation must do the
        // waking itself.
        if (showEyesCoroutine != null) {
            StopCoroutine(showEyesCoroutine);
        }

        SetEyesVisible(false);
        SetMustachesMove(true);
    }

    private void SetMustachesMove(bool value) {
        isMustachesMove = value;
    }

    private void SetEyesVisible(bool isVisible) {
        foreach (var item in Eyes) {
            item.gameObject.SetActive(isVisible);
        }
    }

    private IEnumerator ShowEyes(float delay, Callback callback) {
        // Total run is the delay plus 0.56 s of blinking and pauses before the callback fires.
        yield return new WaitForSeconds(delay);

        SetMustachesMove(false);
        SetEyesVisible(true);
        yield return new WaitForSeconds(0.2f);

        SetEyesVisible(false);
        yield return new WaitForSeconds(0.03f);

        SetEyesVisible(true);
        yield return new WaitForSeconds(0.2f);

        SetEyesVisible(false);
        yield return new WaitForSeconds(0.03f);

        if (!ApplicationManager.playerSettings.AdvancedPoison) {
            audioSource.Play(0);
        }

        yield return new WaitForSeconds(0.1f);
        SetMustachesMove(true);
        callback();
    }

}
