/*
 * Flags the current character's move as broken and then continues; VerifyBreakMoveCommand reads
 * and clears that flag to take its end-move branch.
 */
using System.Collections;

internal class BreakMoveCommand : Command
{
	public BreakMoveCommand(Command next = null) : base()
	{
		this.next = next;
	}

	public override Command execute()
	{
		GameStateController.Get.currentCharacter.isBreakMoveAction = true;
		return next;
	}

    public static Command create(Hashtable json,  Command success, Command fail)
    {
        return new BreakMoveCommand(success);
    }
}
