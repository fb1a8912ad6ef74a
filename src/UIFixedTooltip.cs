using UnityEngine;

/// <summary>
/// The one tooltip of the HUD. Titles and bodies are localized when they are keys; the tooltip is
/// placed with its top (or, aligned to bottom, its bottom) edge at the given position.
/// </summary>
public class UIFixedTooltip : MonoBehaviour
{
	private static UIFixedTooltip instance;

	public UILabel title;

	public UILabel body;

	public UISprite background;

	public int width = 400;

	public int wideWidth = 700;

	private void Awake()
	{
		instance = this;
		NGUITools.SetActive(gameObject, false);
	}

	public static void Show(string title, string body, Vector3 position, bool allignetToBottom = false, bool wide = false)
	{
		if (instance == null)
		{
			return;
		}
		instance.title.text = DynamicLocalization.Localize(title);
		instance.body.text = DynamicLocalization.Localize(body);
		instance.background.width = wide ? instance.wideWidth : instance.width;
		float halfHeight = instance.background.height / 2f;
		instance.transform.localPosition = position + Vector3.up * (allignetToBottom ? halfHeight : -halfHeight);
		NGUITools.SetActive(instance.gameObject, true);
	}

	/// <summary>
	/// An action tooltip adds a line for each marker on the slot: used, wound, poison, bad fate.
	/// </summary>
	public static void ShowAction(string title, string body, Vector3 position, ActionSlot slot)
	{
		string text = DynamicLocalization.Localize(body);
		ActionSlot[] flags = { ActionSlot.Used, ActionSlot.Wound, ActionSlot.Poison, ActionSlot.BadFate };
		string[] keys = { "TooltipActionSlotUsed", "TooltipActionSlotWound", "TooltipActionSlotPoison", "TooltipActionSlotBadFate" };
		for (int i = 0; i < flags.Length; i++)
		{
			if ((slot & flags[i]) == flags[i])
			{
				text += "\n" + DynamicLocalization.Localize(keys[i]);
			}
		}
		Show(title, text, position);
	}

	/// <summary>
	/// Places the tooltip at the offset from the object under the pointer.
	/// </summary>
	public static void ShowAtMouseOffset(string title, string body, Vector3 offset, bool allignetToBottom, bool wide)
	{
		GameObject hovered = UICamera.hoveredObject;
		Show(title, body, (hovered != null ? hovered.transform.localPosition : Vector3.zero) + offset, allignetToBottom, wide);
	}

	public static void Hide()
	{
		if (instance != null)
		{
			NGUITools.SetActive(instance.gameObject, false);
		}
	}
}
