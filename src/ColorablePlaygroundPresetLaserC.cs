/*
 * Switches the color gradient of every laser preset under this object between a default and a
 * toggle gradient, and returns to the default on each enable.
 */
using UnityEngine;

public class ColorablePlaygroundPresetLaserC : MonoBehaviour {

	public Gradient defaultColor;
	public Gradient toggleColor;

	private bool toggle;
	
	void OnEnable() {
		toggle = false;
		SetColor(defaultColor);
	}
	
	public void Toggle() {
		toggle = !toggle;
		SetColor(toggle ? toggleColor : defaultColor);
	}

	public void ToggleOn() {
		toggle = true;
		SetColor(toggleColor);
	}
	
	public void ToggleOff() {
		toggle = false;
		SetColor(defaultColor);
	}

	public void SetColor(Gradient color) {
		// The lasers are looked up on each call, so lasers added later are recolored too.
		PlaygroundPresetLaserC[] lasers = GetComponentsInChildren<PlaygroundPresetLaserC>();
		foreach (PlaygroundPresetLaserC laser in lasers) {
			laser.laserColor = color;
		}
	}
}
