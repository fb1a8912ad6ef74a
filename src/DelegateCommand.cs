/*
 * Runs an optional action each time it is executed, then passes control to next unchanged.
 */
using UnityEngine;
using System;

class DelegateCommand : Command {
	
	private Action callback;
	
	public DelegateCommand(Action callback, Command next = null) {
		this.next = next;
		this.callback = callback;
	}
	
	public override Command execute() {
		if (callback != null) {
			callback();
		}
		return next;
	}
}
