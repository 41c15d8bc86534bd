/*
 * Fills in one gold pack's reward and store price from IAPManager.products at index Id. If the
 * store returns no product info, the price label reads Buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldShopItem : MonoBehaviour {
	public int Id;
	public Text txReward;
	public Text txPrice;

	public void Init () {
		string productCode = IAPManager.products[Id].Code;
		int reward = IAPManager.products[Id].reward;

		txReward.text = reward.ToString();

		var itemPrice = IAPManager.GetProductInfo(productCode);
		
		if (itemPrice != null) {
			txPrice.text = string.Format("{0} {1}", itemPrice.localizedPrice, itemPrice.isoCurrencyCode.ToUpper());
		} else {
			txPrice.text = "Buy";
		}
	}
}
