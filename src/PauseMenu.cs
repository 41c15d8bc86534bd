/*
 * Pause overlay: Show sets visibility and escape registration together and syncs both toggles to
 * AudioManager's mute flags; escape calls PauseGame(false).
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour, IEscapeHandler {
	public Toggle tgMusic;
	public Toggle tgSound;

	public void Show (bool value) {
		if (value) {
			GameScreen.RegisterEscape(this);
		} else {
			GameScreen.UnRegisterEscape(this);
		}

		gameObject.SetActive(value);

        tgMusic.isOn = AudioManager.isMusicMute;
		tgSound.isOn = AudioManager.isSoundMute;
	}

	public void EscapeHandler() {
		GameScreen.instance.PauseGame(false);
	}
}
