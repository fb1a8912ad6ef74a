/*
 * Advances the war track by inserting the command the track supplies into the dispatcher, logs the
 * step as an activity and continues with next unchanged.
 */
using System.Collections;

internal class AdvanceWarTrackCommand : Command
	{
    public AdvanceWarTrackCommand(Command next)
    {
        this.next = next;
    }

    public override Command execute()
    {

        CommandDispatcher.Get.InsertCommand(GameStateController.Get.warTrack.getCommand());
        ActivityController.Get.SubmitAndBrodcast("Activity-Wartrack", "ActivityAdvancedWarTrack");
        
        return next;
    }
	
	public static Command create(Hashtable json, Command success, Command fail)
    {
        return new AdvanceWarTrackCommand(success);
    }
	}
