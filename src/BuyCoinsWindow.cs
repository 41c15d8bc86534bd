/*
 * Gold shop popup: Show refreshes each item's reward and price text, logs a shop-open analytics
 * event and registers for escape, which closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyCoinsWindow : MonoBehaviour, IEscapeHandler {
	public List<GoldShopItem> shopItems;

	public void Show () {
		foreach (GoldShopItem itm in shopItems) {
			itm.Init();
		}

		AmplitudeAnalytics.EventShopBarOpen();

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
