using UnityEngine;
using static Utils;

/// <summary>
/// Rule book: one page shown at a time (each page a localized texture), with previous and next
/// buttons and the page number.
/// </summary>
public class SetupRuleBook : MonoBehaviour {

	public UIButtonDisabler menuButton;
	public UIButtonDisabler previousButton;
	public UIButtonDisabler nextButton;
	public UILabel pageLabel;
	public GameObject[] pages;

	public event VoidDelegate onMenu;

	private int page;
	private UIAnimatedToogle toogle;

	private void Awake()
	{
		toogle = GetComponent<UIAnimatedToogle>();
		menuButton.GetComponent<UIEventListener>().onClick += OnMenu;
		previousButton.GetComponent<UIEventListener>().onClick += go => ShowPage(page - 1);
		nextButton.GetComponent<UIEventListener>().onClick += go => ShowPage(page + 1);
	}

	public void Reset()
	{
		ShowPage(0);
	}

	private void ShowPage(int index)
	{
		page = Mathf.Clamp(index, 0, pages.Length - 1);
		for (int i = 0; i < pages.Length; i++) NGUITools.SetActive(pages[i], i == page);
		pageLabel.text = string.Format("{0} / {1}", page + 1, pages.Length);
		previousButton.isEnabled = page > 0;
		nextButton.isEnabled = page < pages.Length - 1;
	}

	private void OnMenu(GameObject go)
	{
		toogle.colapse(false);
		if (onMenu != null) onMenu();
	}
}
