/// <summary>
/// Fires the current character's card triggers for one event, and passes straight to next when
/// there is no current character. When delayed, which is the default, it submits the trigger
/// command to the dispatcher on its own with no continuation and continues at once. When not
/// delayed, it returns the trigger command with next as its continuation, so next follows the
/// triggers.
/// </summary>
class DispatchTriggersCommand : Command {

	private bool delayed = true;
	TaskDispatcher.Trigger.Event triggerEvent;
	
	public DispatchTriggersCommand(TaskDispatcher.Trigger.Event triggerEvent, Command next = null, bool delayed = true) {
		this.next = next;
		this.delayed = delayed;
		this.triggerEvent = triggerEvent;
	}
	
	public override Command execute() {
		if (GameStateController.Get.currentCharacter == null) {
			return next;
		}

		if (delayed) {
			CommandDispatcher.Get.SubmitCommand (GameStateController.Get.currentCharacter.cardDispatcher.getCommand (triggerEvent, null));
			return next;
		} else {
			return GameStateController.Get.currentCharacter.cardDispatcher.getCommand (triggerEvent, next);
		}
	}
}
