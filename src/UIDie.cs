using UnityEngine;

/// <summary>
/// The die pictured in a notification (for example the dice a hero may not roll); hidden when the
/// message names no die.
/// </summary>
public class UIDie : MonoBehaviour
{
	public UISprite icon;

	public void Render(DiceController.Mode mode)
	{
		bool show = mode != DiceController.Mode.IDLE && mode != DiceController.Mode.NONE;
		if (show)
		{
			icon.spriteName = string.Format("Die-{0}", mode);
		}
		NGUITools.SetActive(gameObject, show);
	}
}
