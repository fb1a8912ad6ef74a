/*
 * Runs an optional action when OnDone is called, then sets isDone; isDone is set even when there
 * is no action.
 */
using System;

class DelegateCallbackCommand : CallbackCommand {

	private Action callback;

	public DelegateCallbackCommand(Action callback, Command next = null) {
		this.next = next;
		this.callback = callback;
	}

	public void OnDone() {
		if (callback != null) {
			callback();
		}
		isDone = true;
	}
}
