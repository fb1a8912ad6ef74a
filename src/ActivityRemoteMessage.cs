/*
 * Carries one activity item to another client; running it there logs the label and submits the
 * item to ActivityController with false as the second argument.
 */
using UnityEngine;

[SerializeAll]
public class ActivityRemoteMessage : BasicRemoteMessage {
	private ActivityItem item;

	public ActivityRemoteMessage() { }

	public ActivityRemoteMessage(ActivityItem item) {
		this.item = item;
	}

	public override void Execute() {
		Debug.Log("ActivityRemoteMessage: " + item.label);
		ActivityController.Get.Submit(item, false);
	}
}
