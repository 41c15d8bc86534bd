/*
 * Star picker: clicking or dragging over a star, matched by object name, lights it and all earlier
 * stars. starSelected stays -1 after each enable until a star is picked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StarsStrip : MonoBehaviour, IDragHandler, IPointerClickHandler {
	public int starSelected;
	public List<Image> stars;
	
	void OnEnable () {
		starSelected = -1;

		for (int i = 0; i < stars.Count; i++) {
			stars[i].color = Color.black;
		}
	}

	void CheckStars (GameObject obj) {
		// Objects under the pointer that match no star name leave the selection unchanged.
		int id = stars.FindIndex(f => f.name == obj.name);

		if (id >= 0) {
			SetStripState(id);

			starSelected = id;
		}
	}

	void SetStripState (int index) {
		for (int i = 0; i < stars.Count; i++) {
			stars[i].color = i <= index ? Color.white : Color.black;
		}
	}

	public void OnDrag(PointerEventData eventData) {
		if (eventData.pointerEnter) {
			CheckStars(eventData.pointerEnter);
		}
	}

	public void OnPointerClick (PointerEventData eventData) {
		if (eventData.pointerEnter) {
			CheckStars(eventData.pointerEnter);
		}
	}
}
