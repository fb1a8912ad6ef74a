/*
 * Moves the current character to a named location and, on success, queues an activity log entry
 * and, for a local teleport, a notification in front of the existing next command. A local
 * teleport is also broadcast as a remote message.
 */
using System;
using UnityEngine;

internal class TeleportCommand : Command
{
	private string locationName;
	private bool isRemote;

    public TeleportCommand(string locationName, bool isRemote = false, Command next = null) : base()
	{
		this.next = next;
		this.locationName = locationName;
		this.isRemote = isRemote;
	}

	public override Command execute()
	{
		Character currentCharacter = GameStateController.Get.currentCharacter;
		Location targetLocation = GetTargetLocation(locationName);
		// Read before PlaceCharacterInLocation so the activity entry and the notice name the place
		// the character left.
		string activitySrcLocation = currentCharacter.location.name;
		// An unknown or empty name only logs an error, but the teleport is still broadcast.
		if (targetLocation != null)
		{
			targetLocation.PlaceCharacterInLocation(currentCharacter);
			BoardCameraController.Get.FlyToCurrentCaracter();
       
        // Built in reverse: the local notice wraps the activity entry, so the notice runs first,
        // then the entry, then the original next.
        next = new DelegateCommand(
            () => { ActivityController.Get.Submit("Activity-Action-Move",
                                                  string.Format(DynamicLocalization.instance.Get("ActivityWasMoved"),
                                                                activitySrcLocation,
                                                                targetLocation.name)); }, next);

            // The on-screen notice is shown only to the client that started the teleport.
            if (!isRemote)
                next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgTeleported(activitySrcLocation, targetLocation.name), next);
        }
		else
            Debug.LogError("Invalid location name: " + locationName);

        if (!isRemote)
            RemoteController.Get.BroadcastMessage(new TeleportRemoteMessage(locationName));

		return next;
	}

	private Location GetTargetLocation(string locationName)
	{
		if (string.IsNullOrEmpty(locationName))
			return null;

        return Location.GetLocationByName(locationName);
	}

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        System.Collections.Hashtable paramz = (System.Collections.Hashtable)json["params"];
        string location = string.Empty;
        if (paramz["location"] != null)
            location = (string)paramz["location"];

        // Card teleports are always local, and a missing location key gives an empty name that
        // GetTargetLocation turns into null.
        return new TeleportCommand(location, false, success);
    }
}
