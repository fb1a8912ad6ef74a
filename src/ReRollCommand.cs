/// <summary>
/// Rerolls the dice of the given mode. It drops those dice from the not-assigned list, sets the
/// dice to idle, turns off bloom and optionally removes the current card. It then returns a
/// DiceRollExecuteCommand whose ReRollCallbackCommand leads to next. The passive path adds AUTO, so
/// that roll is thrown automatically.
/// </summary>
internal class ReRollCommand : ModedCommand
{
    private DiceController.Mode mode;
    private bool removeCurrentCard;

    public ReRollCommand(DiceController.Mode mode, bool removeCurrentCard = false)
    {
        this.mode = mode;
        this.removeCurrentCard = removeCurrentCard;
    }

    /// <summary>
    /// Pops the top card, then pushes whatever Peek returns after the pop.
    /// </summary>
    private void RemoveCurrentCardFromPlayedTask()
    {
        GameStateController.Get.currentlyPlayedTask.Pop();
        GameStateController.Get.currentlyPlayedTask.Push(GameStateController.Get.currentlyPlayedTask.Peek());
    }


    public override Command executeInteractive()
    {
        RollDiceController.Get.rollResultPanel.colapse(false);
        // A side is removed when its dice type is set and every bit of that type lies in mode;
        // with mode X|Y, a side of type X is removed, and a side of type NONE always stays.
        RollDiceController.Get.resultPanel.notAssignedToReRoll.RemoveAll(side => (side.diceType != DiceController.Mode.NONE) && ((side.diceType & mode) == side.diceType));

        DiceController.Get.SetRollDiceMode(DiceController.Mode.IDLE, true);
        BoardCameraController.Get.SetBloomMode(false);
        HandController.Get.inventory.SetEnable(false);

        if (removeCurrentCard)
        {
            RemoveCurrentCardFromPlayedTask();
        }
        
        return new DiceRollExecuteCommand(mode, new ReRollCallbackCommand(next));
    }
    public override Command executePassive()
    { 
        CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
        
        ai.notAssignedToReRoll.RemoveAll(side => (side.diceType != DiceController.Mode.NONE) && ((side.diceType & mode) == side.diceType));

        DiceController.Get.SetRollDiceMode(DiceController.Mode.IDLE, true);
        BoardCameraController.Get.SetBloomMode(false);
        
        if (removeCurrentCard)
        {
            RemoveCurrentCardFromPlayedTask();
        }
        
        return new DiceRollExecuteCommand(mode | DiceController.Mode.AUTO, new ReRollCallbackCommand(next));
    }
}
