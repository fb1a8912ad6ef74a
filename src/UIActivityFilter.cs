/*
 * Shows one filter toggle per character type in play and reports the chosen type. On enable the
 * four flags are rebuilt from GameStateController's ordered playing characters. Items are then
 * shown or hidden by those flags, and the container repositions. handleFilter sends the first
 * toggled item's type to onFilter, or NONE when no toggle is on.
 */
using System.Collections.Generic;
using Assets.Model;

public class UIActivityFilter : UnityEngine.MonoBehaviour
{
	public UICenterableContainer container;

	public List<UIActivityFilterItem> items;

	public System.Action<Character.Type> onFilter;

	private bool isTriss = false;

	private bool isGeralt = false;

	private bool isYarpen = false;

	private bool isDandelion = false;

	private void OnEnable()
	{
		isTriss = false;
		isGeralt = false;
		isYarpen = false;
		isDandelion = false;
		// With one or no playing characters every flag stays false, so every item is hidden.
		if (GameStateController.Get != null && GameStateController.Get.orderedPlaingCharacters.Count > 1)
		{
			foreach (Character.Type type in GameStateController.Get.orderedPlaingCharacters)
			{
				SetActiveStatus(type);
			}
		}

		foreach (UIActivityFilterItem item in items)
		{
			NGUITools.SetActive(item.gameObject, GetActiveStatus(item.characterType));
		}

		container.Reposition();
	}

	private void SetActiveStatus(Character.Type characterType)
	{
		switch (characterType)
		{
			case Character.Type.TRISS:
				isTriss = true;
				break;
			case Character.Type.GERALT:
				isGeralt = true;
				break;
			case Character.Type.YARPEN:
				isYarpen = true;
				break;
			case Character.Type.DANDELION:
				isDandelion = true;
				break;
		}
	}

	/// <summary>
	/// Any other type, including NONE, hides its item.
	/// </summary>
	private bool GetActiveStatus(Character.Type characterType)
	{
		switch (characterType)
		{
			case Character.Type.TRISS:
				return isTriss;
			case Character.Type.GERALT:
				return isGeralt;
			case Character.Type.YARPEN:
				return isYarpen;
			case Character.Type.DANDELION:
				return isDandelion;
			default:
				return false;
		}
	}

	public void handleFilter()
	{
		// Only the first toggled item in list order counts; later toggled items are ignored.
		foreach (UIActivityFilterItem item in items)
		{
			if (item.toggle.value)
			{
				if (onFilter != null)
				{
					onFilter(item.characterType);
				}
				return;
			}
		}

		if (onFilter != null)
		{
			onFilter(Character.Type.NONE);
		}
	}
}
