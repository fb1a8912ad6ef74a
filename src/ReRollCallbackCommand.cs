/// <summary>
/// Receives the outcome of a reroll and passes it either to the interactive roll panel or to the
/// AI.
/// </summary>
internal class ReRollCallbackCommand : DiceRollCallbackCommand
{

    public ReRollCallbackCommand(Command next = null)
    {
        this.next = next;
    }

    public override void OnDone(DiceSidesSet rollResult)
    {
        DiceController.Get.onDiceResult -= OnDone;
        if (GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            // Sides that were left out of the reroll are added back as before-roll results before
            // the new roll is shown.
            RollDiceController.Get.AddBeforeRollResult(RollDiceController.Get.resultPanel.notAssignedToReRoll);
            RollDiceController.Get.showReRollResult(rollResult);
            HandController.Get.SetEnabled(false, GameStateController.Get, false);
        }
        else
        {
            CharacterAI ai = GameStateController.Get.currentCharacter.getAI();
            ai.onReRollResult(rollResult);
        }
        isDone = true;
    }
}
