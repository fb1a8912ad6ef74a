/// <summary>
/// Shows a notification and waits for the user to choose among next, cancel and other. A null
/// message skips straight to next. The returned chain first hides the card view, then binds the
/// dialog callback and publishes the message, and finally yields the callback command, which
/// completes once a branch is chosen.
/// </summary>
internal class NotificationCommand : Command
{
    Command cancel;
    Command other;

    NotificationSystem.Message message;

    public NotificationCommand(NotificationSystem.Message message, Command next = null, Command cancel = null, Command other = null)
    {
        this.message = message;

        this.next = next;
        this.cancel = cancel;
        this.other = other;
    }

    public override Command execute()
    {
        if (message == null) return next;

        HandController.Get.CancelInvoke();
        NotificationSystem notificationSystem = HUDController.Get.notificationSystem;

        DialogCallbackCommand clickCallback = new DialogCallbackCommand(next, cancel, other);

        return new HideCardViewCommand(new DelegateCommand(delegate
        {
            message.BindCallback(clickCallback);
            notificationSystem.Publish(message);
        }, clickCallback));

    }
}
