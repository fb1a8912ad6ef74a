/*
 * Sets a one-shot flag so that the next BadFateActionCommand skips its bad fate and clears the
 * flag.
 */
using System.Collections;

class IgnoreBadFateActionCommand: Command {
	
	public IgnoreBadFateActionCommand(Command next = null) {
		this.next = next;
	}
	
	public override Command execute() {
		GameStateController.Get.currentCharacter.ignoreBadFateOnAction = true;
		return next;
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		return new IgnoreBadFateActionCommand(success);
	}
}
