/*
 * If the current character is already delayed, passes straight to next. Otherwise it sets the
 * flag, takes one action from this turn, marks the hand as delayed and redraws the HUD. It then
 * puts an activity entry and a Resource trigger dispatch in front of next.
 */
using System.Collections;

internal class DelayActionCommand : Command
{
    public DelayActionCommand(Command next)
    {
        this.next = next;
    }

    public override Command execute()
    {
        if (GameStateController.Get.currentCharacter.isDelayed == true)
            return next;
        GameStateController.Get.currentCharacter.isDelayed = true;

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.Resource, next, delayed: false);

        GameStateController.Get.actionsInThisTurn--;
        HandController.Get.delayedInfo.setDelay(true, true);


        HUDController.Get.renderDefaultDelayed();

        // The delegate wraps the trigger dispatch, so the activity entry runs first, then the
        // Resource triggers, then next. The achievement counter rises only for interactive
        // characters.
        next = new DelegateCommand(delegate
        {
            ActivityController.Get.SubmitAndBrodcast("Activity-Loose-Action", "ActivityWasDelayed");

            if (GameStateController.Get.currentCharacter.isInteractiveMode())
            {
                AchievementManager.Get.AddValue(AllGamesCounter.Delayed, 1);
            }
        }, next);

        return next;
	}

	public static Command create(Hashtable json, Command success, Command fail)
	{
		return new DelayActionCommand(success);
	}
}
