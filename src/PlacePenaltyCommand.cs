/// <summary>
/// Applies a victory-point penalty equal to rate times the count that amountSource reports at
/// execute time; for example, 3 with the default rate of -2 gives -6. A count of zero or less
/// applies nothing, and an interactive character sees a notification before the deduction.
/// </summary>
internal class PlacePenaltyCommand : Command
{
    HandPlaceType placeType;

    IPlaceable amountSource;

    int rate;

    int amount;

    public PlacePenaltyCommand(HandPlaceType placeType, IPlaceable amountSource, Command next = null, int rate = -2)
    {
        this.next = next;
        this.amountSource = amountSource;
        this.rate = rate;

        this.placeType = placeType;
    }

    public override Command execute()
    {
        amount = amountSource.getAmount();

        if (amount > 0)
        {
            int value = rate * amount;

            next = new ResourceCommand(new VictoryPointsResource(value), next, brodcast: true);
            if (GameStateController.Get.currentCharacter.isInteractiveMode())
            {
                return new NotificationCommand(NotificationSystem.MessageFactory.createMsgPlacePenalty(placeType, value, amount, amountSource.getAction()), next);
            }
        }

        return next;
    }
}
