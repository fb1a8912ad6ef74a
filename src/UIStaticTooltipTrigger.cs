/*
 * Shows a fixed tooltip with the configured title, body, position, alignment and width while
 * hovered, and hides it when the hover ends.
 */
using UnityEngine;

public class UIStaticTooltipTrigger : MonoBehaviour
{
	public string title;

	public string body;

	public Vector3 postion;

	public bool wide = false;

	public bool allignetToBottom;

	private void OnTooltip(bool show)
	{
		if (show)
		{
			UIFixedTooltip.Show(title, body, postion, allignetToBottom, wide);
		}
		else 
		{
			UIFixedTooltip.Hide();
		}
	}
}
