/*
 * Turns the first wound on one of the current character's action slots into poison on a peer, then
 * redraws the icons.
 */
using UnityEngine;

[SerializeAll]
public class WoundPoisonExecuteRemoteMessage : BasicRemoteMessage {
	private UIAction.ActionTag actionTag;

	public WoundPoisonExecuteRemoteMessage() { }

	public WoundPoisonExecuteRemoteMessage(UIAction.ActionTag actionTag) {
		this.actionTag = actionTag;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log ("WoundPoisonExecuteRemoteMessage: " + actionTag);

			ActionSlot slot = ActionsTools.GetActionSlotByTag(actionTag);
			// Wound1 is cleared and Poison is set in the same slot; all other bits are left
			// untouched.
			slot &= ~ActionSlot.Wound1;
			slot |= ActionSlot.Poison;
			ActionsTools.SetActionSlotByTag(actionTag, slot);

			HandController.Get.updateActionIcons();
		},null));
	}
}
