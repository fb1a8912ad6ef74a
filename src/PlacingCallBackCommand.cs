/// <summary>
/// Waits for the placing action to finish, then unsubscribes and dispatches ActionPlace triggers
/// before next.
/// </summary>
internal class PlacingCallBackCommand : CallbackCommand
{
    public PlacingCallBackCommand(Command next)
    {
        this.next = next;
    }

    public void OnDone()
    {
        HandController.Get.onPlacingActionFinished -= OnDone;

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.ActionPlace, next, delayed: false);

        isDone = true;
    }
}
