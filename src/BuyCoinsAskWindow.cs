/*
 * Simple popup that registers with GameScreen's escape handling while open, so escape closes it.
 */
using UnityEngine;

public class BuyCoinsAskWindow : MonoBehaviour, IEscapeHandler {
	public void Show () {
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
}
