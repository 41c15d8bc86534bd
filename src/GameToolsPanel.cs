/*
 * Pre-level tool panel for the heart and poison boosts and a smasher carousel. Init reads owned
 * flags and the selected smasher from ApplicationManager.playerSettings and prices from
 * IAPManager. For each boost it shows either the taken mark with its spiral or the buy button. The
 * Buy methods check gold first. On a shortage they open BuyItemWindow and BuyCoinsAskWindow
 * instead of buying. Otherwise they log analytics, hand the purchase to ApplicationManager and
 * refresh the start menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameToolsPanel : MonoBehaviour {
	[Header("Advanced windows")]
	public BuyCoinsWindow wndBuyCoins;
	public BuyItemWindow wndBuyItem;
	public BuyCoinsAskWindow wndBuyCoinsAsk;

	[Header("Heart Settings")]
	public GameObject HeartTaked;
	public Image HeartSpiral;
	public GameObject HeartBuyButton;
	public Text txHeartPrice;

	[Header("Poison Settings")]
	public GameObject PoisonTaked;
	public Image PoisonSpiral;
	public GameObject PoisonBuyButton;
	public Text txPoisonPrice;

	[Header("Smasher Settings")]
	public int currentSmasherId;
	public List<GameObject> smashers;
	public GameObject SmasherButton;
	public Text txSmasherPrice;

	public GameObject imgSpiral;

	public void Init () {
		bool heart = ApplicationManager.playerSettings.AdvancedLife;
		bool poison = ApplicationManager.playerSettings.AdvancedPoison;
		currentSmasherId = ApplicationManager.playerSettings.currentSelectedSmasher;
		
		txHeartPrice.text = IAPManager.advancedItemsPrice[AdvancedItemType.Life].ToString();
		txPoisonPrice.text = IAPManager.advancedItemsPrice[AdvancedItemType.Poison].ToString();

		HeartTaked.SetActive(heart);
		HeartSpiral.enabled = heart;
		HeartBuyButton.SetActive(!heart);

		PoisonTaked.SetActive(poison);
		PoisonSpiral.enabled = poison;
		PoisonBuyButton.SetActive(!poison);

		SelectSmasherById(currentSmasherId);
	}

	public void TurnLeft() {
		// Decrements first, then wraps: from 0 it becomes -1, so the last smasher is chosen.
		int id = (--currentSmasherId) < 0 ? smashers.Count - 1: currentSmasherId;
		SelectSmasherById(id);
	}

	public void TurnRight() {
		// Increments first, then wraps: with 3 smashers, 2 becomes 3, which is not below Count, so
		// 0 is chosen.
		int id = (++currentSmasherId) < smashers.Count ? currentSmasherId : 0;
		SelectSmasherById(id);
	}

	public void SelectSmasherById(int id) {
		// Only the smasher at id stays active. An id outside the list leaves them all hidden, and
		// this method then leaves currentSmasherId unchanged.
		for (int i = 0; i < smashers.Count; i++) {
			smashers[i].gameObject.SetActive(id == i);

			if (id == i) {
				currentSmasherId = i;
				txSmasherPrice.text = IAPManager.smashersPrice[(SmasherType)currentSmasherId].ToString();

				// An owned smasher hides its first child and the buy button, shows the spiral and
				// becomes the player's smasher. An unowned one is only previewed.
				bool isSmasherExist = ApplicationManager.playerSettings.shopSmashers.Contains(i);

				smashers[i].transform.GetChild(0).gameObject.SetActive(!isSmasherExist);
				SmasherButton.SetActive(!isSmasherExist);
				imgSpiral.SetActive(isSmasherExist);

				if (isSmasherExist) {
					ApplicationManager.OnGamePlayerChangeSmasher(currentSmasherId);
				}
			}
		}
	}

	public void BuySmasher() {
		// On a gold shortage the item window and coin prompt open, and nothing is bought.
		if (!CheckGold(IAPManager.smashersPrice[(SmasherType)currentSmasherId])) {
			wndBuyItem.Show(ShopItemType.Smasher, currentSmasherId);
			wndBuyCoinsAsk.Show();

			return;
		}

		// Analytics gets one-based story and level numbers.
		AmplitudeAnalytics.EventBuyItem(
			(StartMenu.storyId + 1),
			(StartMenu.levelId + 1),
			((SmasherType)currentSmasherId).ToString()
		);

		ApplicationManager.OnShopBuySmasher(currentSmasherId);

		GameScreen.instance.startMenu.RefreshUI();
	}

	public void BuyAdvancedLife(){
		if (!CheckGold(IAPManager.advancedItemsPrice[AdvancedItemType.Life])) {
			wndBuyItem.Show(ShopItemType.AdvancedItem, (int)AdvancedItemType.Life);
			wndBuyCoinsAsk.Show();

			return;
		}

		AmplitudeAnalytics.EventBuyItem(
			(StartMenu.storyId + 1),
			(StartMenu.levelId + 1),
			AdvancedItemType.Life.ToString()
		);

		ApplicationManager.OnPlayerUseAdvancedLife(true);

		GameScreen.instance.startMenu.RefreshUI();
	}

	public void BuyAdvancedPoison(){
		if (!CheckGold(IAPManager.advancedItemsPrice[AdvancedItemType.Poison])) {
			wndBuyItem.Show(ShopItemType.AdvancedItem, (int)AdvancedItemType.Poison);
			wndBuyCoinsAsk.Show();

			return;
		}

		AmplitudeAnalytics.EventBuyItem(
			(StartMenu.storyId + 1),
			(StartMenu.levelId + 1),
			AdvancedItemType.Poison.ToString()
		);

		ApplicationManager.OnPlayerUseAdvancedPoison(true);

		GameScreen.instance.startMenu.RefreshUI();
	}

	public void ShowSmasherBuyWindow() {
		wndBuyItem.Show(ShopItemType.Smasher, currentSmasherId);
	}

	public void ShowAdvancedLifeBuyWindow() {
		wndBuyItem.Show(ShopItemType.AdvancedItem, (int)AdvancedItemType.Life);
	}

	public void ShowAdvancedPoisonBuyWindow() {
		wndBuyItem.Show(ShopItemType.AdvancedItem, (int)AdvancedItemType.Poison);
	}

	/// <summary>
	/// Gold exactly equal to the price is enough.
	/// </summary>
	public bool CheckGold (int price) {
		return price <= ApplicationManager.playerSettings.playerGold; 
	}
}
