/*
 * Adds the given wound flags to one action slot of the current character on a peer, then redraws
 * the action icons.
 */
using UnityEngine;

[SerializeAll]
public class WoundExecuteRemoteMessage : BasicRemoteMessage {
	private UIAction.ActionTag actionTag;
	private ActionSlot woundToBePlaces;

	public WoundExecuteRemoteMessage() { }

	public WoundExecuteRemoteMessage(ActionSlot woundToBePlaces, UIAction.ActionTag actionTag) {
		this.woundToBePlaces = woundToBePlaces;
		this.actionTag = actionTag;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log ("WoundExecuteRemoteMessage: " + actionTag + ", woundToBePlaces: " + woundToBePlaces);

		
			ActionSlot slot = ActionsTools.GetActionSlotByTag(actionTag);
			// OR only adds bits, so wounds already on the slot are kept.
			slot |= woundToBePlaces;
			ActionsTools.SetActionSlotByTag(actionTag, slot);
		
		HandController.Get.updateActionIcons();
		},null));
	}
}
