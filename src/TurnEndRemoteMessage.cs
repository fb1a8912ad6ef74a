/*
 * Carries no data; on arrival it submits an EndTurnCommand to end the turn on the peer.
 */
using UnityEngine;

[SerializeAll]
public class TurnEndRemoteMessage : BasicRemoteMessage {
	public TurnEndRemoteMessage() { } 

	public override void Execute() {
		Debug.Log("TurnEndRemoteMessage");
		CommandDispatcher.Get.SubmitCommand(new EndTurnCommand(null));
	}
}
