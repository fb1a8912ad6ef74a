using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activity feed: keeps every event of the game and shows them, oldest first, as items of
/// itemPrefab, optionally only those of one hero. An event arriving while the feed is closed raises
/// the activity alert.
/// </summary>
public class UIActivityPanel : MonoBehaviour
{
	public UIGrid grid;

	public GameObject itemPrefab;

	public UIActivityFilter filter;

	private List<ActivityItem> items = new List<ActivityItem>();

	private List<UIActivityItem> views = new List<UIActivityItem>();

	private Character.Type filterType = Character.Type.NONE;

	public void Init()
	{
		if (filter != null)
		{
			filter.onFilter = OnFilter;
		}
		Render();
	}

	/// <summary>
	/// alert false keeps the activity alert as it is (frequent automatic events).
	/// </summary>
	public void Add(ActivityItem item, bool alert = true)
	{
		// The acting hero is fixed now; drawn later the item would go to whoever plays then.
		if (item.characterType == Character.Type.NONE && GameStateController.Get.currentCharacter != null)
		{
			item.characterType = GameStateController.Get.currentCharacter.characterType;
		}
		items.Add(item);
		if (gameObject.activeInHierarchy)
		{
			Show(item);
		}
		else if (alert && ActivityController.Get.activityAlert != null)
		{
			ActivityController.Get.activityAlert.expand();
		}
	}

	public void Clear()
	{
		items.Clear();
		ClearViews();
	}

	private void OnFilter(Character.Type characterType)
	{
		filterType = characterType;
		Render();
	}

	private void Render()
	{
		ClearViews();
		foreach (ActivityItem item in items)
		{
			Show(item);
		}
	}

	private void Show(ActivityItem item)
	{
		if (filterType != Character.Type.NONE && item.characterType != filterType)
		{
			return;
		}
		UIActivityItem view = NGUITools.AddChild(grid.gameObject, itemPrefab).GetComponent<UIActivityItem>();
		view.Init(item);
		UIEventListener.Get(view.likeButton.gameObject).onClick = go => view.OnLike();
		views.Add(view);
		grid.repositionNow = true;
	}

	private void ClearViews()
	{
		foreach (UIActivityItem view in views)
		{
			NGUITools.Destroy(view.gameObject);
		}
		views.Clear();
	}
}
