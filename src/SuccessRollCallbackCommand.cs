/// <summary>
/// Receives raw dice results and hands them to a SuccessResultCallbackCommand, which becomes next.
/// An interactive character sees the result in the roll UI, which calls the result command when
/// done. An AI character not in auto mode passes the result through its AI, and any other case
/// evaluates it at once.
/// </summary>
internal class SuccessRollCallbackCommand : DiceRollCallbackCommand
{
    Command fail;

    DiceRollCondition condition;

    public SuccessRollCallbackCommand(DiceRollCondition condition, Command next = null, Command fail = null)
    {
        this.next = next;
        this.fail = fail;

        this.condition = condition;
    }

    public override void OnDone(DiceSidesSet rollResult)
    {
        // Unsubscribing first stops this from running for later rolls.
        DiceController.Get.onDiceResult -= OnDone;

        SuccessResultCallbackCommand resultCommand = new SuccessResultCallbackCommand(condition, next, fail);

        if (GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            RollDiceController.Get.onDone += resultCommand.OnDone;
            RollDiceController.Get.showSuccessRollResult(rollResult, condition);
        }
        else
		if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
		{
			GameStateController.Get.currentCharacter.getAI().onSuccessRollResult(rollResult, condition, resultCommand.OnDone);
		}
        else
        {
            resultCommand.OnDone(rollResult);
        }

        next = resultCommand;
        isDone = true;
    }
}
