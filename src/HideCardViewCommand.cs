/// <summary>
/// Closes the card view and goes on once it is hidden; at once when nothing is shown.
/// </summary>
class HideCardViewCommand : Command
{
    UICardBase.Action action;

    public HideCardViewCommand(Command next = null, UICardBase.Action action = UICardBase.Action.Hide)
    {
        this.next = next;
        this.action = action;
    }

    public override Command execute()
    {
        if (!CardViewController.Get.isVisible)
            return next;
        DelegateCallbackCommand callback = new DelegateCallbackCommand(null, next);
        CardViewController.Get.onHide += callback.OnDone;
        CardViewController.Get.Hide(action);
        return callback;
    }
}
