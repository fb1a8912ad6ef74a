/*
 * Sends a resource to peers; on arrival it submits a ResourceCommand for it, with null and false
 * as the other arguments.
 */
using UnityEngine;

[SerializeAll]
public class ResourceRemoteMessage : BasicRemoteMessage {
	private Resource resource;

	public ResourceRemoteMessage() { }

	public ResourceRemoteMessage(Resource resource) {
		this.resource = resource;
	}

	public override void Execute() {
		Debug.Log("ResourceRemoteMessage");
		CommandDispatcher.Get.SubmitCommand(new ResourceCommand(resource,null,false));
	}
}
