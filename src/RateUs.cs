/*
 * Rating prompt driven by a StarsStrip; Show does nothing once showRateWindow is off. Rate turns
 * that flag off and saves whenever a star was picked. A high rating closes the window and opens
 * the store page. A low one fades the panel out and the thanks text in, then closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RateUs : MonoBehaviour, IEscapeHandler {
	public StarsStrip starStrip;
	public CanvasGroup ratePanel;
	public CanvasGroup txThanks;

	private float animationSpeed = 3f;
	private float delayBeforClose = 1f;

	public void Show () {
		if (!ApplicationManager.playerSettings.showRateWindow) {
			return;
		}

        ratePanel.alpha = 1f;
		txThanks.alpha = 0;

		GameScreen.RegisterEscape(this);
		gameObject.SetActive(true);
	}

	public void Close () {
		GameScreen.UnRegisterEscape(this);
		gameObject.SetActive(false);
	}

	public void EscapeHandler() {
		Close();
	}

	public void Rate () {
		string appId = Application.identifier;

		string url = string.Format("market://details?id={0}", appId);
		
		if (starStrip.starSelected >= 0) {
			SetRateWindowOff();
		}
		
		// starSelected is a zero-based star index, so above 2 means the fourth star or higher.
		if (starStrip.starSelected > 2) {
			Close();
			Debug.Log("Good: " + starStrip.starSelected);
			
			AndroidNative.RedirectToAppStoreRatingPage(url);
		} else {
			Debug.Log("Bad: " + starStrip.starSelected);
			StartCoroutine(SayThankYou());
		}
	}

	public void ShowRateWindowToggle(bool value) {
		// Inverted: a checked toggle means do not show again.
		ApplicationManager.playerSettings.showRateWindow = !value;
		ApplicationManager.SaveSettings();
	}

	void SetRateWindowOff () {
		ApplicationManager.playerSettings.showRateWindow = false;
		ApplicationManager.SaveSettings();
	}

	IEnumerator SayThankYou () {
		// At speed 3 each fade lasts about a third of a second; dTime carries over, so the second
		// loop starts near 0.
		float dTime = 1f;

		while (dTime > 0f) {
			yield return null;

			dTime -= (Time.deltaTime * animationSpeed);

			ratePanel.alpha = dTime;
		}

		while (dTime < 1f) {
			yield return null;

			dTime += (Time.deltaTime * animationSpeed);

			txThanks.alpha = dTime;
		}

		yield return new WaitForSeconds(delayBeforClose);

		Close();
	}
}
