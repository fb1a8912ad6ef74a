/*
 * Replaces the current character's whole action set with one received from a peer, then cancels
 * any pending hand action and redraws the icons.
 */
using UnityEngine;

[SerializeAll]
public class CharacterActionsSyncRemoteMessage : BasicRemoteMessage {
	private CharacterActions characterActions;

	public CharacterActionsSyncRemoteMessage() { }

	public CharacterActionsSyncRemoteMessage(Character character) {
		this.characterActions = character.characterActions;
	}

	public override void Execute() {
        // Read before queuing, so the character that is current when the message is executed is
        // the one updated, even if the command runs later.
        Character ch = GameStateController.Get.currentCharacter;
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log("CharacterActionsSyncRemoteMessage");

		    ch.characterActions = this.characterActions; 
            ch.characterActions.setPassiveFlag();
            HandController.Get.OnCancelAction();
            HandController.Get.updateActionIcons();
		}, null));
	}
}
