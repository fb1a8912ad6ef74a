/*
 * Finishes a success roll: checks the condition against the roll, keeps next on a match or
 * switches to fail otherwise, plays the win or fail sound and logs the result. Non-interactive
 * characters get a result notification, and DiceRollEndCommand is wrapped outermost so roll
 * cleanup runs before either branch.
 */
using UnityEngine;

internal class SuccessResultCallbackCommand : DiceRollCallbackCommand
{
    Command fail;

    DiceRollCondition condition;

    public SuccessResultCallbackCommand(DiceRollCondition condition, Command next = null, Command fail = null)
    {
        this.next = next;
        this.fail = fail;

        this.condition = condition;
    }

    public override void OnDone(DiceSidesSet rollResult)
    {
        Debug.Log("SuccessResultCallbackCommand: OnDone result: "+ rollResult);

        // Marks are cleared so the condition is checked against the whole roll.
        rollResult.ResetMark();
        RollDiceController.Get.onDone -= OnDone;

        bool success = false;

        if (!condition.evaluate(rollResult))
        {
            next = fail;

            Debug.Log("Condition fail");
            MasterAudio.PlaySound("Dice-Roll-Fail");
        }
        else
        {
            success = true;
            Debug.Log("Condition match");
            MasterAudio.PlaySound("Dice-Roll-Win");
        }

        ActivityController.Get.SubmitAndBrodcast("Activity-Action-DiceRoll", success ? "ActivityWonIn" : "ActivityFailedIn", success, new object[] { "MsgRollHeaderSuccess" });

        isDone = true;

        if (!GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgRollDiceResult(success, rollResult, condition), next);
        }

        next = new DiceRollEndCommand(next);
    }
}
