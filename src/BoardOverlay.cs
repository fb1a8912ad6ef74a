using UnityEngine;

/// <summary>
/// The dimming layer between the board and the menu panels.
/// </summary>
public class BoardOverlay : MonoBehaviour
{
	public UISprite overlay;

	public void Show()
	{
		NGUITools.SetActive(overlay.gameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(overlay.gameObject, false);
	}
}
