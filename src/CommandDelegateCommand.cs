/*
 * Defers building a command until execution: the callback receives the continuation and returns
 * the command to run, and with no callback next passes through unchanged.
 */
using UnityEngine;

delegate Command CommandDelegate(Command command);

class CommandDelegateCommand : Command {
	
	private CommandDelegate callback;
	
	public CommandDelegateCommand(CommandDelegate callback, Command next = null) {
		this.next = next;
		this.callback = callback;
	}
	
	public override Command execute() {
		if (callback != null) {
			return callback(next);
		}
		return next;
	}
}
