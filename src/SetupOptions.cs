/*
 * Keeps three volume sliders, the live audio levels and PlayerPrefs in step, and closes the page
 * from its menu button. Reset loads the saved levels into the sliders. While the page is enabled,
 * a change on any slider reaches OnVolume, which applies and stores all three levels at once. A
 * menu click saves to disk, calls colapse(false) on the UIAnimatedToogle, turns the effects off
 * and raises onMenu; the effects come back on at the next OnEnable.
 */
using UnityEngine;
using static Utils;
using System.Collections.Generic;

/// <summary>
/// Options page: the three volumes that SoundSetup reads at start, applied at once and saved; the
/// language toggles (DynamicLanguageSelection) sit on this page too.
/// </summary>
public class SetupOptions : MonoBehaviour {

	public UIButtonDisabler menuButton;

	public UISlider generalVolume;
	public UISlider musicVolume;
	public UISlider sfxVolume;

	public List<DeactivableParticleSystem> deactivableFx;

	public event VoidDelegate onMenu;

	private UIEventListener menuButtonListener;
	private UIAnimatedToogle toogle;

	private void Awake()
	{
		// menuButton must carry a UIEventListener and this object a UIAnimatedToogle, because
		// OnEnable, OnDisable and Hide use both without a null check.
		menuButtonListener = menuButton.GetComponent<UIEventListener>();
		toogle = GetComponent<UIAnimatedToogle>();
	}

	public void Reset()
	{
		generalVolume.value = PlayerPrefs.GetFloat("GeneralVolume", 1f);
		musicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 1f);
		sfxVolume.value = PlayerPrefs.GetFloat("SfxVolume", 1f);
	}

	private void Hide()
	{
		toogle.colapse(false);
		foreach(var fx in deactivableFx) fx.Deactivate();
	}

	private void OnEnable()
	{
		menuButtonListener.onClick += OnMenu;
		EventDelegate.Add(generalVolume.onChange, OnVolume);
		EventDelegate.Add(musicVolume.onChange, OnVolume);
		EventDelegate.Add(sfxVolume.onChange, OnVolume);
		foreach(var fx in deactivableFx) fx.Activate();
	}

	private void OnDisable()
	{
		menuButtonListener.onClick -= OnMenu;
		EventDelegate.Remove(generalVolume.onChange, OnVolume);
		EventDelegate.Remove(musicVolume.onChange, OnVolume);
		EventDelegate.Remove(sfxVolume.onChange, OnVolume);
	}

	private void OnVolume()
	{
		PlayerPrefs.SetFloat("GeneralVolume", AudioListener.volume = generalVolume.value);
		PlayerPrefs.SetFloat("MusicVolume", MasterAudio.PlaylistMasterVolume = musicVolume.value);
		PlayerPrefs.SetFloat("SfxVolume", MasterAudio.MasterVolumeLevel = sfxVolume.value);
	}

	private void OnMenu(GameObject go)
	{
		// SetFloat in OnVolume only changes the values held in memory; Save writes them out before
		// the page goes away.
		PlayerPrefs.Save();
		Hide();
		if (onMenu != null) onMenu();
	}
}
