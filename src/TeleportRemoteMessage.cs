/*
 * Carries a location name; Execute logs it and submits a TeleportCommand for that name, with true
 * as the second argument, through CommandDispatcher.
 */
using UnityEngine;

[SerializeAll]
public class TeleportRemoteMessage : BasicRemoteMessage {
	private string locationName;

	public TeleportRemoteMessage() { }

	public TeleportRemoteMessage(string locationName) {
		this.locationName = locationName;
	}

	public override void Execute() {
		Debug.Log("TeleportRemoteMessage: " + locationName);
		CommandDispatcher.Get.SubmitCommand(new TeleportCommand(locationName, true));
	}
}
