/// <summary>
/// Sets up and starts a dice roll, then hands control to the given callback command. execute
/// subscribes the callback to the dice result before rolling is enabled and binds the current card
/// if there is one. It returns a chain of RollStart triggers, an optional automatic roll, and then
/// the callback.
/// </summary>
internal class DiceRollExecuteCommand : Command
{
    private DiceController.Mode mode;
    private DiceRollCallbackCommand command;

    public DiceRollExecuteCommand(DiceController.Mode mode, DiceRollCallbackCommand command)
    {
        this.command = command;
        this.mode = mode;
    }

    public override Command execute()
    {
        DiceController.Get.onDiceResult += command.OnDone;

        HandController.Get.SetActionMode(true, false);

        Card card = GameStateController.Get.currentlyPlayedTask.CurrentCard();
        if (card != null)
        {
            RollDiceController.Get.BindExecution(card.Instatiate());
        }

        // One-shot handler: on the first roll it clears itself, then queues RollRollingStart
        // triggers followed by disabling the inventory.
        DiceController.Get.onRoll = delegate ()
        {
            DiceController.Get.onRoll = null;
            CommandDispatcher.Get.InsertCommand(new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollRollingStart, new DelegateCommand(
                delegate
                {
                    HandController.Get.inventory.SetEnable(false);
                })));
        };

        // Blocked dice types are masked out of the mode, so a mode that holds a blocked type rolls
        // without it.
        DiceController.Get.SetRollDiceMode(mode & ~GameStateController.Get.currentCharacter.blockedDice, true);

        next = command;
        if ((mode & DiceController.Mode.AUTO) == DiceController.Mode.AUTO)
        {
            next = new DelegateCommand(delegate{ DiceController.Get.AutoRoll(); }, next);
        }

        return next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollStart, next, false);
        
    }
}
