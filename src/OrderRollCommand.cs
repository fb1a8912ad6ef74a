/// <summary>
/// Starts an order roll: subscribes a callback to the dice result before switching the dice to
/// ORDER mode, then returns the callback so the chain waits for it.
/// </summary>
internal class OrderRollCommand : Command
{
    public OrderRollCommand(Command next) {
        this.next = next;
    }

    public override Command execute()
    {
        OrderRollCallbackCommand cbcommand = new OrderRollCallbackCommand(next);

        DiceController.Get.onDiceOrderResult += cbcommand.OnDone;
        DiceController.Get.SetRollDiceMode(DiceController.Mode.ORDER);

        return cbcommand;
    }
}
