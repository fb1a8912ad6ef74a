using UnityEngine;
using static Utils;

/// <summary>
/// Credits: a scrolling list of names (links in it open through OpenUrlOnClick), back at its top on
/// every visit.
/// </summary>
public class SetupCredits : MonoBehaviour {

	public UIButtonDisabler menuButton;
	public UIScrollView creditsScrollView;

	public event VoidDelegate onMenu;

	private UIAnimatedToogle toogle;

	private void Awake()
	{
		toogle = GetComponent<UIAnimatedToogle>();
		menuButton.GetComponent<UIEventListener>().onClick += OnMenu;
	}

	public void Reset()
	{
		creditsScrollView.ResetPosition();
	}

	private void OnMenu(GameObject go)
	{
		toogle.colapse(false);
		if (onMenu != null) onMenu();
	}
}
