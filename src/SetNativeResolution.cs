/*
 * On first launch only, switches to fullscreen at the display's current resolution and refresh
 * rate, then saves a PlayerPrefs key so later launches skip this.
 */
using UnityEngine;

public class SetNativeResolution : MonoBehaviour {

	// Use this for initialization
	void Awake ()
    {
        string key = "setNativeRes";
        if (!PlayerPrefs.HasKey(key))
        {
            Resolution resolution = Screen.currentResolution;
            Screen.SetResolution(resolution.width, resolution.height, true, resolution.refreshRate);
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
        }
	}
}
