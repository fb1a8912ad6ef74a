/*
 * Pops the top task from the played-task stack, ending the task that the other commands read with
 * Peek.
 */
using UnityEngine;

class TerminateCommand : Command {

	public TerminateCommand(Command next = null) {
		this.next = next;
	}
	
	public override Command execute() {
		GameStateController.Get.currentlyPlayedTask.Pop();
		return next;
	}
}
