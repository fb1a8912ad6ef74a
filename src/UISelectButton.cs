using UnityEngine;

/// <summary>
/// One option of a group: a click selects it and reports through onClick; clicking the selected
/// option again does nothing. The group idles the other options itself.
/// </summary>
public class UISelectButton : MonoBehaviour
{
	public UISprite selectedMark;

	public System.Action onClick;

	private bool selected;

	public void Init()
	{
		DispatchIdle();
	}

	public void DispatchIdle()
	{
		SetSelected(false);
	}

	public void DispatchSelected()
	{
		SetSelected(true);
	}

	private void SetSelected(bool value)
	{
		selected = value;
		NGUITools.SetActive(selectedMark.gameObject, value);
	}

	private void OnClick()
	{
		if (selected)
		{
			return;
		}
		DispatchSelected();
		if (onClick != null)
		{
			onClick();
		}
	}
}
