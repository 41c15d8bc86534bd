/*
 * Popup for one purchasable item: Show passes the type and id to every ShopItem, and each one
 * hides unless it matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyItemWindow : MonoBehaviour, IEscapeHandler {
	public List<ShopItem> items;

	public void Show (ShopItemType type, int id) {
		// If the window is already open, skip so it is not registered for escape twice.
		if (gameObject.activeInHierarchy) {
			return;
		}

		for (int i = 0; i < items.Count; i++) {
			items[i].Init(type, id);
		}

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
