/// <summary>
/// Waits for the player's location choice; the constructor registers a cancel that resets the
/// location to idle and ends the chain with no next. OnDone submits the previous next as a separate
/// queued command. It then continues with the chosen command inside an ActionSubmitCommand for the
/// move or fast-move switch.
/// </summary>
internal class MoveSelectionCallbackCommand : CallbackCommand
{
	private bool isFastActionMove;

	public MoveSelectionCallbackCommand(bool isFastActionMove, Command next)
	{
		this.next = next;
		this.isFastActionMove = isFastActionMove;
		HandController.Get.onCancelAction = OnCancel;
	}

	private void OnCancel(UnityEngine.GameObject go)
	{
		GameStateController.Get.currentCharacter.location.SetIdle(true);
		next = null;
		isDone = true;
	}

	public void OnDone(Command command)
	{
        if (next != null)
            CommandDispatcher.Get.SubmitCommand(next);
		next = command;
		next = new ActionSubmitCommand(isFastActionMove ? HandController.Get.fastMoveActionSwitch : HandController.Get.moveActionSwitch, next);
		HandController.Get.onCancelAction = null;
		isDone = true;
	}
}
