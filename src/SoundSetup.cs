/*
 * Applies three saved volumes at Start (general, music and effects), each defaulting to 1 when
 * unsaved.
 */
using UnityEngine;

public class SoundSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AudioListener.volume = PlayerPrefs.GetFloat ("GeneralVolume", 1f);
		MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat ("MusicVolume", 1f);
		MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat ("SfxVolume", 1f);
	}
}
