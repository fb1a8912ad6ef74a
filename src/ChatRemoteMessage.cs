/*
 * Carries a chat line, its sender and extra arguments to another client; running it logs the
 * sender and passes all three to ChatController.
 */
using UnityEngine;

[SerializeAll]
public class ChatRemoteMessage : BasicRemoteMessage {
	private string sender;
	private string message;
	private object[] args;

	public ChatRemoteMessage() { }

	public ChatRemoteMessage(string sender, string message, object[] args) {
		this.sender = sender;
		this.message = message;
		this.args = args;
	}

	public override void Execute() {
		Debug.Log("ChatRemoteMessage: " + sender);
		ChatController.Get.OnReceivedChat(sender, message, args);
	}
}
