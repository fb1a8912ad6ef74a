/*
 * Ends the current turn; for a locally played character it also clears the dispatcher's pending
 * commands, while a remote one keeps them.
 */
using UnityEngine;

class EndTurnCommand : Command {

	public EndTurnCommand(Command next = null) {
		this.next = next;
	}

	public override Command execute() {
		if (!GameStateController.Get.currentCharacter.isRemoteMode()) {
			CommandDispatcher.Get.Clear();
		}
		GameStateController.Get.endCurrentTurn();
		return next;
	}
}
