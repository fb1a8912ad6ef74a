/*
 * Quits the application when its object receives an OnClick message.
 */
using UnityEngine;

public class Quit : MonoBehaviour {

	private void OnClick() {
	    Util.Debug.LogWarning("Quit: OnClick");
		Application.Quit();
	}
}
