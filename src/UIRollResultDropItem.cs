/*
 * Drag-and-drop for a rolled result onto success slots. Starting a drag highlights every available
 * slot the result matches. A release over a slot whose Place accepts it calls Place on the result
 * item; otherwise the drop counts as over nothing. A drag left still for dragReleaseDelay seconds
 * is released over the hovered object, and a double click performs a whole drop onto the first
 * matching slot.
 */
using UnityEngine;

public class UIRollResultDropItem : UIDragDropItem
{
	private bool isDrag;

	private UIRollSuccesSlot slotLast;

	private float dragReleaseDelay = 5f;

	protected override void OnDragDropRelease(GameObject surface)
	{
		CancelInvoke();
		SetHighlite(false);
		if (surface != null)
		{
			UIRollSuccesSlot slot = surface.GetComponent<UIRollSuccesSlot>();
			UIRollResultItem resultItem = GetComponent<UIRollResultItem>();
			if (slot != null && slot.Place(resultItem.ds, false))
			{
				resultItem.Place();
			}
			else
			{
				// Clearing surface makes the base release behave as if dropped on empty space.
				surface = null;
			}
		}

		base.OnDragDropRelease(surface);
		isDrag = false;
	}

	private void SetHighlite(bool value)
	{
		UIRollResultItem resultItem = GetComponent<UIRollResultItem>();
		foreach (UIRollSuccesSlot slot in RollDiceController.Get.succesPanel.AvailableSlots())
		{
			if (resultItem.ds.matchWith(slot.ds, resultItem.isBattle))
			{
				slot.SetHighlite(value, false);
			}
		}
	}

	protected override void OnDragDropStart()
	{
		isDrag = true;
		base.OnDragDropStart();
		SetHighlite(true);
		SubmitDelayedDragRelease();
	}

	private void SubmitDelayedDragRelease()
	{
		CancelInvoke();
		// Every move restarts this 5 second timer, so only a drag held still that long is released
		// automatically.
		Invoke("DelayedDragRelease", dragReleaseDelay);
	}

	protected override void OnDragDropMove(Vector2 delta)
	{
		base.OnDragDropMove(delta);
		SubmitDelayedDragRelease();
	}

	private void DelayedDragRelease()
	{
		OnDragDropRelease(UICamera.hoveredObject);
	}

	private void OnDoubleClick()
	{
		// Ignored while disabled or while a drag is under way, so a double click cannot start a
		// second drop.
		if (!enabled || isDrag)
		{
			return;
		}
		UIRollResultItem resultItem = GetComponent<UIRollResultItem>();
		foreach (UIRollSuccesSlot slot in RollDiceController.Get.succesPanel.AvailableSlots())
		{
			if (resultItem.ds.matchWith(slot.ds, resultItem.isBattle))
			{
				OnDragDropStart();
				OnDragDropRelease(slot.gameObject);
				break;
			}
		}
	}
}
