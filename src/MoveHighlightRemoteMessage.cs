/*
 * Carries a move radius and whether it is a fast-action move; on arrival it submits the
 * MoveCommand built from them directly, without a DelegateCommand wrapper.
 */
using UnityEngine;

[SerializeAll]
public class MoveHighlightRemoteMessage : BasicRemoteMessage {
	private int radius;
	private bool isFastActionMove;

	public MoveHighlightRemoteMessage() { }

	public MoveHighlightRemoteMessage(int radius, bool isFastActionMove) {
		this.radius = radius;
		this.isFastActionMove = isFastActionMove;
	}

	public override void Execute() {
		Debug.Log ("MoveHighlightRemoteMessage");
		CommandDispatcher.Get.SubmitCommand(MoveCommand.createCommand(radius, isFastActionMove, true, null));
	}
}
