/// <summary>
/// Receives the order-roll value, unsubscribes, and queues a result notification and a
/// DiceRollEndCommand before next.
/// </summary>
internal class OrderRollCallbackCommand : CallbackCommand
{
    public OrderRollCallbackCommand(Command next = null) {
        this.next = next;
    }

    public void OnDone(int value)
    {
        DiceController.Get.onDiceOrderResult -= OnDone;

        next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgRollDiceOrderResult(value), new DiceRollEndCommand(next));

        // The vote number is the roll plus a random fraction between 0 and 1, so a roll of 4 gives
        // a value from 4 to 5.
        SyncGameStateCommand.myVoteNumber = value + UnityEngine.Random.value;

        isDone = true;
    }
}
