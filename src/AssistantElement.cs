/*
 * Holds the CanvasGroup that Assistant fades; Init caches it, links the manager and starts hidden
 * and unclickable.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class AssistantElement : MonoBehaviour {
	[HideInInspector]
	public CanvasGroup cg;

	[HideInInspector]
	public Assistant manager;

	public void Init (Assistant _manager) {
		cg = GetComponent<CanvasGroup>();

		this.manager = _manager;

		cg.alpha = 0;
		cg.interactable = false;
		cg.blocksRaycasts = false;
	}
}
