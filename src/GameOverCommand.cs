/*
 * Ends the game on execution; the log line is written when the command is built, not when it runs.
 */
using UnityEngine;

class GameOverCommand : Command {
	public GameOverCommand(Command next = null) {
		Debug.Log("GameOverCommand");
		this.next = next;
	}
	public override Command execute() {
		GameStateController.Get.GameOver();
		return next;
	}
}
