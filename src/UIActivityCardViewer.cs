/*
 * Shows a single card preview over a desaturated board. Show(card) removes any earlier preview,
 * positions the viewer by card kind and instantiates the card from its deck's prefab. After 0.1 s
 * it switches the card to the preview state and plays its show action. Hide cancels that pending
 * call, restores saturation and destroys the card.
 */
using UnityEngine;
using Assets.Model;

public class UIActivityCardViewer : MonoBehaviour
{
	private UICardBase current;

	private Vector3 offsetQuest = new Vector3(-1310f, 0f, 0f);

	private Vector3 offsetXP = new Vector3(-1200f, 0f, 0f);

	private Vector3 offsetEnemy = new Vector3(-704f, 114f, 0f);

	private Vector3 offsetCard = new Vector3(-1220f, 0f, 0f);

	public void Show(Card card)
	{
		Hide();

		BoardCameraController.Get.SetDesaturate(true);
		transform.localPosition = getOffset(card);
		// The deck is parentDeck while the card is bound to one, otherwise lastParentDeck.
		current = UIDeck.InstantiateCard((card.isDeckBinded() ? card.parentDeck : card.lastParentDeck).getView().cardPrefab, transform, card);

		Invoke("Show", 0.1f);
	}

	private void Show()
	{
		if (null != current)
		{
			current.Dispatch(UICardBase.State.PREVIEW);
			current.transform.localPosition = Vector3.zero;
			current.Execute(UICardBase.Action.Show, UICardBase.Position.Any, delegate
			{
			});
		}
	}

	public void Hide()
	{
		if (null != current)
		{
			CancelInvoke();
		    BoardCameraController.Get.SetDesaturate(false);
			NGUITools.Destroy(current.gameObject);
			current = null;
		}
	}

	/// <summary>
	/// Quest is tested before enemy, and XP cards get their own offset only when isYarpenTeam is
	/// false; everything else uses the generic card offset.
	/// </summary>
	private Vector3 getOffset(Card card)
	{
		if (card.isQuest())
		{
			return offsetQuest;
		}
		if (card.isEnemy())
		{
			return offsetEnemy;
		}
		if (card.isXP() && !card.isYarpenTeam())
		{
			return offsetXP;
		}
		return offsetCard;
	}
}
