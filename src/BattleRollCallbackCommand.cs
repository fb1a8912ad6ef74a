/// <summary>
/// Applies the result of a battle dice roll by passing it to a BattleResultCallbackCommand built
/// from the same conditions and branch commands. OnDone first unsubscribes itself from
/// DiceController's result event, so one roll reaches it once. For an interactive character, the
/// result command is registered on RollDiceController.onDone and the result is shown on the roll
/// panel. A non-auto AI character gets the result through its own callback, and any other character
/// has it applied at once. Afterwards next becomes a RollRollingEnd trigger dispatch leading into
/// the result command, and isDone is set.
/// </summary>
internal class BattleRollCallbackCommand : DiceRollCallbackCommand
{
    private DiceRollCondition attackCondition;
    private DiceRollCondition defenseCondition;
    private DiceRollCondition specialCondition;
    private Command fail;
    private Command attackSuccess;
    private Command defenseSuccess;
    private Command specialSuccess;
    private Command attackFail;
    private Command defenseFail;
    private Command specialFail;
    private bool successInAttackOnly;

    public BattleRollCallbackCommand(DiceRollCondition attackCondition, DiceRollCondition defenseCondition, DiceRollCondition specialCondition, bool successInAttackOnly, Command next, Command fail, Command attackSuccess, Command defenseSuccess, Command specialSuccess, Command attackFail, Command defenseFail, Command specialFail)
    {
        this.next = next;
        this.fail = fail;
        this.attackCondition = attackCondition;
        this.defenseCondition = defenseCondition;
        this.specialCondition = specialCondition;
        this.attackSuccess = attackSuccess;
        this.defenseSuccess = defenseSuccess;
        this.specialSuccess = specialSuccess;
        this.attackFail = attackFail;
        this.defenseFail = defenseFail;
        this.specialFail = specialFail;
        this.successInAttackOnly = successInAttackOnly;
    }

    public override void OnDone(DiceSidesSet rollResult)
    {
        DiceController.Get.onDiceResult -= OnDone;


        // A fresh result command is built for each roll and carries every condition and branch
        // command unchanged.
        BattleResultCallbackCommand battleResultCallbackCommand = new BattleResultCallbackCommand(attackCondition, defenseCondition, specialCondition, successInAttackOnly, this.next, this.fail, attackSuccess, defenseSuccess, specialSuccess, attackFail, defenseFail, specialFail);
        if (GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            RollDiceController.Get.onDone += battleResultCallbackCommand.OnDone;
            RollDiceController.Get.showBattleRollResult(rollResult, attackCondition, defenseCondition, specialCondition);
        }
        else if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
        {
            GameStateController.Get.currentCharacter.getAI().onBattleRollResult(rollResult, attackCondition, defenseCondition, specialCondition, battleResultCallbackCommand.OnDone);
        }
        else
        {
            battleResultCallbackCommand.OnDone(rollResult);
        }

        // The last argument is false only for a non-auto AI character, which is the same case that
        // hands the result to the AI above; every other character gets true.
        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.RollRollingEnd, battleResultCallbackCommand, !(GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode()));

        isDone = true;
    }
}
