/*
 * Marks the parent card of the top played task as done and broadcasts it; the task itself stays on
 * the stack until TerminateCommand pops it.
 */
using System.Collections;
using UnityEngine;

class CompleteTaskCommand : Command {
	
	public CompleteTaskCommand(Command next) {
		this.next = next;
	}
	
	public override Command execute() {
		Card card = GameStateController.Get.currentlyPlayedTask.Peek().getParentCard();
		card.state = TaskPanert.State.DONE;

		RemoteController.Get.BroadcastMessage(new CompleteTaskRemoteMessage(card), false);
		return next;
	}
	
	public static Command create(Hashtable json, Command success, Command fail) {
		return new CompleteTaskCommand(success);
	}
}
