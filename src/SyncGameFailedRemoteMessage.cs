/*
 * Carries a rollAgain flag, false when not given; Execute logs it and hands it to OnFailed of
 * RemoteController's syncStateComand.
 */
using UnityEngine;

[SerializeAll]
public class SyncGameFailedRemoteMessage : BasicRemoteMessage {
	private bool rollAgain;

	public SyncGameFailedRemoteMessage() { }

	public SyncGameFailedRemoteMessage(bool rollAgain = false) {
		this.rollAgain = rollAgain;
	}

	public override void Execute() {
		Debug.Log("SyncGameFailedRemoteMessage: " + rollAgain);
		RemoteController.Get.syncStateComand.OnFailed(rollAgain);
	}
}
