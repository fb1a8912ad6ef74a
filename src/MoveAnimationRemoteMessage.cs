using UnityEngine;

[SerializeAll]
public class MoveAnimationRemoteMessage : BasicRemoteMessage {
	private string locationName;

	public MoveAnimationRemoteMessage() { }

	public MoveAnimationRemoteMessage(Location location) {
		this.locationName = location.name;
	}

	/// <summary>
	/// The highlight shown by MoveHighlightRemoteMessage is cleared, then the current (remote)
	/// character walks to the chosen location.
	/// </summary>
	public override void Execute() {
		CommandDispatcher.Get.SubmitCommand(new DelegateCommand(delegate {
			Debug.Log("MoveAnimationRemoteMessage: " + locationName);
			HandController.Get.onCancelAction = null;
			GameStateController.Get.currentCharacter.location.SetIdle(true);
		}, new MoveAnimationCommand(Location.GetLocationByName(locationName), GameStateController.Get.currentCharacter)));
	}
}
