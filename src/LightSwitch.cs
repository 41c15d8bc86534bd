/*
 * One-way light: enabling resets it to off, and SetLightOn switches it on once, staying on until
 * the next enable.
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour {
	private bool isOn;

	public GameObject lightOn;
	public GameObject lightOff;

	void OnEnable () {
		isOn = false;
		lightOn.SetActive(false);
		lightOff.SetActive(true);
	}

	public void SetLightOn () {
		if (isOn) {
			return;
		}

		isOn = true;
		
		lightOn.SetActive(true);
		lightOff.SetActive(false);
	}
}
