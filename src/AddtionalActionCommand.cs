/*
 * Adds extra actions to the current turn, can clear the used state of the character's actions and
 * the hand, and then redraws the HUD. It then puts an activity broadcast in front of the next
 * command, and for an interactive character a notification as well. create reads the amount and
 * the reset flag from the JSON parameters.
 */
using System.Collections;

internal class AddtionalActionCommand : Command
{
    int amount;
	bool resetUsed;

    public AddtionalActionCommand(int amount, bool resetUsed, Command next)
    {
        this.next = next;
        this.amount = amount;
		this.resetUsed = resetUsed;
    }

    public override Command execute()
    {
        GameStateController.Get.actionsInThisTurn += amount;
		
		if (resetUsed)
		{
			GameStateController.Get.currentCharacter.characterActions.resetUseFlag();
			HandController.Get.ResetActions();
            HandController.Get.disableAllActions();
        }

        HUDController.Get.renderDefault();

        // Each wrapper goes in front of next, so the notification runs first, then the activity
        // broadcast, then the original next.
        next = new DelegateCommand(delegate
        {
            ActivityController.Get.SubmitAndBrodcast("Activity-Add-Action", "ActivityGainedAction", false, amount);
        }, next);

        if (GameStateController.Get.currentCharacter.isInteractiveMode())
        {
            next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgAdditionalAction(), next);
        }


        return next;
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
		// Defaults apply when params or a key is missing, so a bare entry grants one action and
		// resets nothing.
		int amount = 1;
        bool resetUsed = false;
        if (json["params"] != null)
		{
            Hashtable param = (Hashtable)json["params"];
            if (param["amount"] != null)
                amount = (int)param["amount"];
            if (param["reset_used"] != null)
				resetUsed =(bool) param["reset_used"];
        }

        return new AddtionalActionCommand(amount, resetUsed, success);
    }
}
