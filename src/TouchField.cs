/*
 * Full-screen input layer for the smasher. Awake stores the single instance and hides every child
 * Smasher. SetPlayerSmasher must run before the first touch so that currentSmasher is set. Pointer
 * down swings unless the game is paused, pointer up releases, and escape calls PauseGame(true).
 * The CanvasGroup also serves as a flash that ShowOuchEffect fades out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class TouchField : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEscapeHandler {

	public static TouchField instance;

	public RectTransform rect
	{
		get
		{
			if (_rect == null) {
				_rect = GetComponent<RectTransform>();
			}

			return _rect;
		}
	}

	private RectTransform _rect;

	public CanvasGroup cGroup
	{
		get
		{
			if (_cGroup == null) {
				_cGroup = GetComponent<CanvasGroup>();
			}

			return _cGroup;
		}
	}

	private CanvasGroup _cGroup;
	private Smasher currentSmasher;
	private List<Smasher> smashers;
	private float fillScreenDelay = 0.1f;
	private float clearTime = 2f;

	void Awake () {
		instance = this;

		ConstructSmashersList();
	}

	void ConstructSmashersList () {
		smashers = new List<Smasher>();

		// Only direct children are scanned.
		foreach (Transform tr in transform) {
			Smasher smasher = tr.GetComponent<Smasher>();

			if (smasher) {
				smasher.gameObject.SetActive(false);

				smashers.Add(smasher);
			}
		}
	}

	public static void SetPlayerSmasher (int id) {
		for (int i = 0; i < instance.smashers.Count; i++) {
			if (i == id) {
				instance.currentSmasher = instance.smashers[i];

				instance.smashers[i].gameObject.SetActive(true);
			} else {
				instance.smashers[i].gameObject.SetActive(false);
			}
		}
	}

	public static void SetTouchFieldEscapeHandler() {
		GameScreen.RegisterEscape(instance);
	}

	public static void ShowOuchEffect() {
		// Restarts the flash if one is already running.
		instance.StopAllCoroutines();
		instance.StartCoroutine(instance.FillScreen());
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (!GameSceneManager.GetPause() && currentSmasher.gameObject.activeInHierarchy) {
			currentSmasher.Smash(eventData.position);
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		// Releases even while paused, so a press started before pausing does not stay down.
		if (currentSmasher.gameObject.activeInHierarchy) {
			currentSmasher.SmashUp();
		}
	}

	IEnumerator FillScreen() {
		// After 0.1 s the overlay jumps to full alpha and drops by 2 per second, clearing in about
		// half a second.
		yield return new WaitForSeconds(fillScreenDelay);

		cGroup.alpha = 1f;
		
		while (cGroup.alpha > 0) {
			yield return new WaitForEndOfFrame();

			cGroup.alpha -= Time.deltaTime * clearTime;
		}
	}

	public void EscapeHandler() {
		GameScreen.instance.PauseGame(true);
	}
}
