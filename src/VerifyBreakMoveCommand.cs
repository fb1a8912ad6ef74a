/// <summary>
/// Branch point after a move step. If BreakMoveCommand set the flag, it clears it, resets the
/// location to idle and continues with endMove; otherwise it continues with makeMove.
/// </summary>
internal class VerifyBreakMoveCommand : Command
{
	private Command endMove;

	public VerifyBreakMoveCommand(Command makeMove, Command endMove)
		: base()
	{
		next = makeMove;
		this.endMove = endMove;
	}

	public override Command execute()
	{
		if (GameStateController.Get.currentCharacter.isBreakMoveAction)
        {
			GameStateController.Get.currentCharacter.isBreakMoveAction = false;
			GameStateController.Get.currentCharacter.location.SetIdle(true);
			next = endMove;
		}

		return next;
	}
}
