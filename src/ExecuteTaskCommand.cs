/// <summary>
/// Runs the use task of a card or quest task when the chain gets here. As a use it goes through
/// createUseCommand (charges, use registration); otherwise the task just runs.
/// </summary>
class ExecuteTaskCommand : Command
{
    private TaskPanert taskParent;
    private bool asUse;

    public ExecuteTaskCommand(TaskPanert taskParent, Command next = null, bool asUse = true)
    {
        this.taskParent = taskParent;
        this.next = next;
        this.asUse = asUse;
    }

    public override Command execute()
    {
        if (asUse)
            return taskParent.createUseCommand(next);
        if (taskParent.useTask == null)
            return next;
        GameStateController.Get.currentlyPlayedTask.Push(taskParent);
        return taskParent.useTask.getCommand(new TerminateCommand(next));
    }
}
