/*
 * A pause control that needs two taps. The first tap passes the touch on to the touch field,
 * lights the button and starts a fade. A second tap before the fade ends pauses the game and dims
 * the button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class PauseButton : MonoBehaviour , IPointerDownHandler
{
    private bool isClicked = false;
    private float alphaSize = 0.2f;
    private float alphaNormalSize = 1.0f;
    private float buttonPressedActiveTime = 1.0f;

    CanvasGroup _cg;

    CanvasGroup cg {
        get {
            if(_cg == null)
                _cg = GetComponent<CanvasGroup>();
            return _cg;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {     
        if(!isClicked) {
            isClicked = true;
            TouchField.instance.OnPointerDown(eventData);
            cg.alpha = alphaNormalSize;
            // SetAlpha waits 1 s, then lowers alpha by one unit per second from 1 to 0.2 (about
            // 0.8 s) and clears isClicked, so the second tap has roughly 1.8 s to land.
            StartCoroutine(SetAlpha());
            }
        else {
            isClicked = false;
            // Stopping the fade keeps it from clearing isClicked or changing alpha after the
            // pause.
            StopAllCoroutines();
            cg.alpha = alphaSize;
            GameSceneManager.SetPause(true);
            Debug.Log("Call ui pause menu");
        }
    }

   IEnumerator SetAlpha() {
       yield return new WaitForSeconds(buttonPressedActiveTime);
            while(cg.alpha > alphaSize) {
                yield return new WaitForEndOfFrame();
                cg.alpha -= Time.deltaTime;
            }
        isClicked = false;
    }
}
