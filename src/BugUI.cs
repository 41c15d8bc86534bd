/*
 * Shows one bug type's count: a negative count reads as infinity, and zero hides the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugUI : MonoBehaviour {
	[Header("Settings")]
	public BeetlzType type;

	public Text txCount;

	public void Init (int count) {
		if (count < 0) {
			txCount.text = "∞";
		} else {
			txCount.text = count.ToString();
		}

		gameObject.SetActive(count != 0);
	}
}
