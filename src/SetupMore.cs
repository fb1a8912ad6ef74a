/*
 * The More panel: a back button returns to the menu, and three buttons open configured URLs. Hide
 * collapses the panel and stops its particle effects before onMenu is raised. An incoming online
 * invite takes the same path back to the menu. OnEnable and OnDisable add and remove the click and
 * invite handlers in pairs.
 */
using UnityEngine;
using static Utils;
using System.Collections.Generic;

public class SetupMore : MonoBehaviour {

	public UIButtonDisabler menuButton;

	public string w3MoreUrl;
	public string twbaMoreUrl;
	public string eulaUrl;

	public List<DeactivableParticleSystem> deactivableFx;


	public event VoidDelegate onMenu;

	private UIEventListener menuButtonListener;
	private UIAnimatedToogle toogle;

	
	

	//================================================================================
	// MonoBehaviour
	//================================================================================

	private void Awake()
	{
		menuButtonListener = menuButton.GetComponent<UIEventListener>();
		toogle = GetComponent<UIAnimatedToogle>();
	}

	public void Reset()
	{
	}

	private void Hide()
	{
		toogle.colapse(false);
		foreach(var fx in deactivableFx) fx.Deactivate();
	}

	private void OnEnable()
	{
		menuButtonListener.onClick += OnMenu;
        // The parameterless OnMenu matches the invite event's signature, so an invite closes this
        // panel like the back button.
        OnlineGameController.Get.inviteReceived += OnMenu;

		foreach(var fx in deactivableFx) fx.Activate();
	}

	private void OnDisable()
	{
		menuButtonListener.onClick -= OnMenu;
        OnlineGameController.Get.inviteReceived -= OnMenu;
	}

	private void OnMenu(GameObject go)
	{
		OnMenu();
	}

	private void OnMenu()
	{
		Hide();
		if (onMenu != null) onMenu();
	}

	public void OnClickW3More()
	{
		// An empty field leaves the button inert; a set value is passed through
		// DynamicLocalization.Localize, and the localized result is what opens.
		if (!string.IsNullOrEmpty(w3MoreUrl)) Application.OpenURL(DynamicLocalization.Localize(w3MoreUrl));
	}

	public void OnClickTwbaMore()
	{
		if (!string.IsNullOrEmpty(twbaMoreUrl)) Application.OpenURL(DynamicLocalization.Localize(twbaMoreUrl));
	}


	public void OnClickEula()
	{
		if (!string.IsNullOrEmpty(eulaUrl)) Application.OpenURL(DynamicLocalization.Localize(eulaUrl));
	}
}
