/*
 * Applies a resource, optionally broadcasts it, and always follows with delayed Resource triggers,
 * so next runs without waiting on them.
 */
using System.Collections;
using UnityEngine;

class ResourceCommand : Command {

	private Resource resource;
	private bool brodcast;

	public ResourceCommand(Resource resource, Command next = null, bool brodcast = true) {
		this.resource = resource;
		this.next = next;
		this.brodcast = brodcast;
	}
	
	public override Command execute() {
		resource.applay();
		if (brodcast) {
			RemoteController.Get.BroadcastMessage(new ResourceRemoteMessage(resource), false);
		}
		return new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.Resource, next);
	}

	public static Command create(Hashtable json, Command success, Command fail) {
		// Wrapped in CommandDelegateCommand so that the params are parsed into a fresh ResourceSet
		// at each execution; broadcasting keeps its default of true.
		return new CommandDelegateCommand(delegate(Command command) {
			return new ResourceCommand(ResourceSet.create((Hashtable)json["params"]), command);
		}, success);
	}
}
