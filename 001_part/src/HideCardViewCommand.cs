/// <summary>
/// Closes the card view and goes on once it is hidden; at once when nothing is shown.
/// </summary>
class HideCardViewCommand : Command
{
    public HideCardViewCommand(Command next = null)
    {
        this.next = next;
    }

    public override Command execute()
    {
        if (!CardViewController.Get.isVisible)
            return next;
        DelegateCallbackCommand callback = new DelegateCallbackCommand(null, next);
        CardViewController.Get.onHide += callback.OnDone;
        CardViewController.Get.Hide();
        return callback;
    }
}
