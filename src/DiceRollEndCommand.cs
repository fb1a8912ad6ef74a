/// <summary>
/// Cleans up after a dice roll: clears the character's ignoreBeforeRoll flag, cleans up the roll
/// card, sets the dice to idle and leaves action mode. The returned chain dispatches RollEnd
/// triggers, then clears lastEnemySlained, then continues with next. The preventWound reset is
/// submitted to the dispatcher separately.
/// </summary>
internal class DiceRollEndCommand : Command
{
    public DiceRollEndCommand(Command next) {
        this.next = next;
    }

    public override Command execute()
    {
        if (GameStateController.Get.currentCharacter != null)
        {
            GameStateController.Get.currentCharacter.ignoreBeforeRoll = false;
        }

        RollDiceController.Get.CleanUpCard();
        DiceController.Get.SetRollDiceMode(DiceController.Mode.IDLE);
        HandController.Get.SetActionMode(false);

        next = new DelegateCommand(delegate {
                                            if (GameStateController.Get.currentCharacter != null)
                                            {
                                                GameStateController.Get.currentCharacter.lastEnemySlained = Card.Type.Unknown;
                                            }
                                        },
                                    next);

        // The trigger dispatch wraps the clearing delegate, so lastEnemySlained is still set while
        // the RollEnd triggers are dispatched.
        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollEnd, next, false);

        CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate
        {
            if (GameStateController.Get.currentCharacter != null)
            {
                GameStateController.Get.currentCharacter.preventWound.Reset();
            }
        }));

        return next;
    }
}
