/// <summary>
/// Runs a success roll: execute starts a dice roll whose result goes to a
/// SuccessRollCallbackCommand that holds the condition and the next and fail commands.
/// </summary>
internal class SuccessRollCommand : Command
{
    private DiceController.Mode mode;
    private Command fail;
    private DiceRollCondition condition;

    public SuccessRollCommand(DiceController.Mode mode, DiceRollCondition condition, Command next, Command fail = null)
    {
        this.next = next;
        this.mode = mode;
        this.fail = fail;
        this.condition = condition;
    }

    public override Command execute()
    {
        return new DiceRollExecuteCommand(mode, new SuccessRollCallbackCommand(condition, next, fail));
    }

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable parameters = (System.Collections.Hashtable) json["params"];
        // The mode and condition come from the character that is current when the delegate runs. A
        // non-interactive character gets AUTO, so DiceRollExecuteCommand chains an automatic roll.
        return new CommandDelegateCommand(delegate(Command command)
        {
            DiceController.Mode mode = GameStateController.Get.currentCharacter.DiceMode;
            if (!GameStateController.Get.currentCharacter.isInteractiveMode())
            {
                mode |= DiceController.Mode.AUTO;
            }
            return new HideCardViewCommand(new SuccessRollCommand(mode, new DiceRollCondition(GameStateController.Get.currentCharacter.getCharacterDiceSuccess()), success, fail));
        });
    }
}
