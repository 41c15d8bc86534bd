/*
 * One item entry inside BuyItemWindow. Init hides the entry unless its itemType matches and its
 * smasher or advanced type value equals id. It then sets the price from IAPManager. The buy button
 * is hidden when the item is already owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {
	[Header("Item type")]
	public ShopItemType itemType;

	[Header("Advanced item type")]
	public AdvancedItemType advancedItemType;

	[Header("Smasher type")]
	public SmasherType smasherType;

	public GameObject button;
	public Text txPrice;

	private bool hideBuyButton;

	public void Init (ShopItemType type, int id) {
		if (this.itemType != type) {
			gameObject.SetActive(false);

			return;
		}

		switch (type) {
			case ShopItemType.Smasher:
				// Ownership is checked by the requested id, which equals smasherType whenever this
				// entry stays visible.
				hideBuyButton = ApplicationManager.playerSettings.shopSmashers.Contains(id);
				txPrice.text = IAPManager.smashersPrice[smasherType].ToString();

				gameObject.SetActive((int)smasherType == id);
				break;
			case ShopItemType.AdvancedItem:
				switch (advancedItemType) {
					case AdvancedItemType.Life:
						hideBuyButton = ApplicationManager.playerSettings.AdvancedLife;
						break;
					case AdvancedItemType.Poison:
						hideBuyButton = ApplicationManager.playerSettings.AdvancedPoison;
						break;
				}

				txPrice.text = IAPManager.advancedItemsPrice[advancedItemType].ToString();
				gameObject.SetActive((int)advancedItemType == id);
				break;
		}

		button.SetActive(!hideBuyButton);
	}
}
