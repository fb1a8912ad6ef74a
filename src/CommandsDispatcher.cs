/*
 * Runs queued command chains one step per execute call: CommandsList pops its head, executes it
 * and puts the returned next command back in front, so a chain runs to its end before the
 * following queued command starts. CommandDispatcher is a singleton holding one root list. Submit
 * appends to it, Inject splices into the running chain, Insert puts a command ahead of everything
 * queued, and Dispatch advances one step. The static last-command fields are shared by all lists
 * and only control logging.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommandsList : Command
{
	public CommandsList() : base() {}
	private List<Command> commands = new List<Command>();
	private static Command lastCommand;
	private static Command lastDoneCommand;

	public void Add(Command command)
	{
		if (command == null)
			return;

		commands.Add(command);
	}

	public void Inject(Command command)
	{
		if (command == null)
			return;

		// The injected command becomes the head's next, so it runs right after the head's current
		// step; its own next is overwritten with the head's old next, and a nested head list
		// receives the injection recursively.
		if (commands.Count > 0) {
			var first = commands[0];
			if (first is CommandsList) {
				((CommandsList)first).Inject(command);
			}
			else {
				command.next = first.next;
				first.next = command;
			}
		}
		else
			Add(command);
	}

	public override Command execute()
	{
		if (commands.Count > 0)
		{
			var command = commands[0];
			commands.RemoveAt(0);
			if (lastCommand != command && !(command is CommandsList))
            {
				lastCommand = command;
				Debug.LogWarning("-= Execute: " + lastCommand.ToString());
			}
			command = command.execute();
			// A nested list that returns itself empty is treated as finished, so it is dropped
			// instead of being reinserted.
			if (command is CommandsList && ((CommandsList)command).commands.Count == 0)
				command = null;
			if (command != null)
				commands.Insert(0, command);
		}
        // Returning this while work remains lets a parent list put this list back at its front.
        if (commands.Count > 0)
            return this;
        else
        {
            if (lastCommand != null && lastCommand != lastDoneCommand)
            {
                lastDoneCommand = lastCommand;
                Debug.LogWarning("-= Execute DONE: " + lastCommand.ToString());
            }
            return null;
        }
	}

    public void Clear()
    {
        commands.Clear();
    }

	public bool Empty { get { return commands.Count == 0; } }
}

class CommandDispatcher
{
	private static readonly CommandDispatcher instance = new CommandDispatcher();
	private CommandsList commands = new CommandsList();

	public static CommandDispatcher Get
	{
		get
		{
			return instance;
		}
	}

	CommandDispatcher() {}

    public void SubmitCommand(Command command)
    {
		if (command == null || (command is CommandsList && ((CommandsList)command).Empty))
			return;

        commands.Add(command);
    }

	public void InjectCommand(Command command)
	{
		commands.Inject(command);
	}

    public void InsertCommand(Command command)
    {
        // The new root is [command, old list], so the command runs to its end before the old queue
        // resumes, and later submissions queue after the whole old queue.
        CommandsList list = new CommandsList();
        list.Add(command);
        list.Add(commands);
        commands = list;
    }

    public void Dispatch()
    {
        commands.execute();
    }

    public void Clear()
    {
        commands = new CommandsList(); // also drops a nested list that is running now
    }
}
