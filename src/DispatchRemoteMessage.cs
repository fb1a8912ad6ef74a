using UnityEngine;

[SerializeAll]
public class DispatchRemoteMessage : BasicRemoteMessage {
	private Character.Type characterType;
	private Character.Type senderType;
	private string id;
	private object task;
	private object description;

	public DispatchRemoteMessage() { }

	public DispatchRemoteMessage(Character ch, Character sender, string id, object task, object description) {
		this.characterType = ch.characterType;
		this.senderType = sender.characterType;
		this.id = id;
		this.task = task;
		this.description = description;
	}

	/// <summary>
	/// The event waits in the character's queue for its next turn, as it does for a local character.
	/// </summary>
	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log("DispatchRemoteMessage: " + id + " to " + characterType);
			Character sender = GameStateController.Get.GetCharacterByType(senderType);
			GameStateController.Get.GetCharacterByType(characterType).enqueuedCommands.Add(new EventCommand(sender, id, task, description));
		}, null));
	}
}
