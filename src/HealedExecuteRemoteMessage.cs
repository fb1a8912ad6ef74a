/*
 * Applies a heal received from a peer to one action slot of the current character and redraws the
 * icons.
 */
using UnityEngine;

[SerializeAll]
public class HealedExecuteRemoteMessage : BasicRemoteMessage {
	private UIAction.ActionTag actionTag;
	private bool allowFlip;

	public HealedExecuteRemoteMessage() { }

	public HealedExecuteRemoteMessage(UIAction.ActionTag actionTag, bool allowFlip) {
		this.actionTag = actionTag;
		this.allowFlip = allowFlip;
	}

	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log("HealedExecuteRemoteMessage");

			ActionSlot slot = ActionsTools.GetActionSlotByTag(actionTag);
			// With allowFlip the slot goes through deceraseWound; without it every wound is
			// stripped by removeAllWound.
			slot = allowFlip ? CharacterActions.deceraseWound(slot) : CharacterActions.removeAllWound(slot);
			ActionsTools.SetActionSlotByTag(actionTag, slot);

			HandController.Get.updateActionIcons();
		},null));
	}
}
