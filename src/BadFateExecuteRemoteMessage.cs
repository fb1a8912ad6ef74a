/*
 * Applies, on a receiving peer, a bad-fate marker being placed on or removed from one action slot
 * of the current character, then redraws the action icons; the change runs as a queued
 * DelegateCommand rather than immediately.
 */
using UnityEngine;

[SerializeAll]
public class BadFateExecuteRemoteMessage : BasicRemoteMessage {
	private UIAction.ActionTag actionTag;
	private bool placeBF;

	public BadFateExecuteRemoteMessage() { }

	public BadFateExecuteRemoteMessage(bool placeBF, UIAction.ActionTag actionTag) {
		this.placeBF = placeBF;
		this.actionTag = actionTag;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log ("BadFateExecuteRemoteMessage: " + actionTag);

			if(placeBF){
				ActionSlot slot = ActionsTools.GetActionSlotByTag(actionTag);
				slot |= ActionSlot.BadFate;
				ActionsTools.SetActionSlotByTag(actionTag, slot);

			} else {
				ActionSlot slot = ActionsTools.GetActionSlotByTag(actionTag);
				// Clearing uses AND with the complement, so only the BadFate bit drops and any
				// wound or poison bits stay as they were.
				slot &= ~ActionSlot.BadFate;
				ActionsTools.SetActionSlotByTag(actionTag, slot);
			}

			HandController.Get.updateActionIcons();
		},null));
	}
}
