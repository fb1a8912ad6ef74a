/*
 * Plays the current character's move animation to a location, tells remote peers, and returns a
 * callback command that waits for the animation to end before the move's activity entry is
 * submitted.
 */
using System;
using UnityEngine;

internal class MoveAnimationCommand : Command
{
	private Character character;
	private Location location;

	public MoveAnimationCommand(Location location, Character character, Command next = null) : base()
	{
		this.location = location;
		this.character = character;
		this.next = next;
	}

	public override Command execute()
	{
		string icon = HandController.Get.isFastActionMove ? "Activity-Action-FastMove" : "Activity-Action-Move";
		// Read before the animation starts, so the entry names the location being left.
		string activitySrcLocation = character.location.name;
        next = new DelegateCommand(
            () => { ActivityController.Get.Submit(icon, 
                                                  string.Format(DynamicLocalization.instance.Get("ActivityMoved"), 
                                                                activitySrcLocation,
                                                                location.name));}, next);

        MoveAnimationDoneCallbackCommand command = new MoveAnimationDoneCallbackCommand(character, next);
		location.MoveAnimation(character, command.OnDone);

		HUDController.Get.hideMapInfo();
        RemoteController.Get.BroadcastMessage(new MoveAnimationRemoteMessage(location));

		return command;
	}
}
