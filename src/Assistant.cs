/*
 * Fades every AssistantElement found in the scene in and out together as one overlay. Start
 * collects them and hides each through Init. Show and Hide go through ShowOrHide, which cancels
 * any running fade or pending auto-hide before starting a new one. A finished fade-in makes the
 * elements clickable and schedules Hide after delayBeforHideSeconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Assistant : MonoBehaviour {
	public List<AssistantElement> assistants;

	private bool isShowed;

	/// <summary>
	/// Fade rate in alpha units per second, so 4 gives a fade of about a quarter second.
	/// </summary>
	private float animationSpeed = 4f;
	private float delayBeforHideSeconds = 3f;

	void Start () {
		assistants = new List<AssistantElement>(FindObjectsOfType<AssistantElement>());

		foreach (AssistantElement asst in assistants) {
			asst.Init(this);
		}
	}

	public void Hide () {
		if (isShowed) {
			ShowOrHide(false);
		}
	}

	public void Show () {
		if (!isShowed) {
			ShowOrHide(true);
		}
	}

	void ShowOrHide (bool value) {
		// Stops any fade in progress so two fades never write alpha at the same time.
		StopAllCoroutines();

		if (value) {
			StartCoroutine(showIEnum());
		} else {
			StartCoroutine(hideIEnum());
		}
	}

	IEnumerator showIEnum () {
		isShowed = true;

		float dTime = 0f;

		while (dTime < 1f) {
			yield return new WaitForEndOfFrame();

			foreach (AssistantElement asst in assistants) {
				asst.cg.alpha = dTime;
			}

			dTime += Time.deltaTime * animationSpeed;
		}

		foreach (AssistantElement asst in assistants) {
			asst.cg.alpha = 1f;
			asst.cg.interactable = true;
			asst.cg.blocksRaycasts = true;
		}

		StartCoroutine(DelayBeforeHide());
	}

	IEnumerator hideIEnum () {
		isShowed = false;

		float dTime = 1f;

		while (dTime > 0f) {
			yield return new WaitForEndOfFrame();

			foreach (AssistantElement asst in assistants) {
				asst.cg.alpha = dTime;
			}

			dTime -= Time.deltaTime * animationSpeed;
		}

		foreach (AssistantElement asst in assistants) {
			asst.cg.alpha = 0;
			asst.cg.interactable = false;
			asst.cg.blocksRaycasts = false;
		}
	}

	IEnumerator DelayBeforeHide () {
		yield return new WaitForSeconds(delayBeforHideSeconds);

		Hide();
	}
}
