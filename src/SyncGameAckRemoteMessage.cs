/*
 * Carries no data; Execute logs it and calls OnVoteAck on RemoteController's syncStateComand.
 */
using UnityEngine;

[SerializeAll]
public class SyncGameAckRemoteMessage : BasicRemoteMessage {
	public SyncGameAckRemoteMessage() { }

	public override void Execute() {
		Debug.Log("SyncGameAckRemoteMessage");
		RemoteController.Get.syncStateComand.OnVoteAck();
	}
}
