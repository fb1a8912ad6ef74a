/// <summary>
/// Puts the card being played into the current hero's inventory, e.g. as the last step of a draw
/// task, or after a use that keeps the card. A person's card is bound while still shown, so that
/// closing the view (Close: back under its deck) lays it on its pile; for a passive hero the view
/// is closed first, because the pile takes the card at once and drops its view.
/// </summary>
class BindCardCommand : ModedCommand
{
    public BindCardCommand(Command next = null)
    {
        this.next = next;
    }

    void Bind()
    {
        GameStateController.Get.currentCharacter.BindCard(GameStateController.Get.currentlyPlayedTask.CurrentCard());
    }

    public override Command executeInteractive()
    {
        Bind();
        return new HideCardViewCommand(next, UICardBase.Action.Close);
    }

    public override Command executePassive()
    {
        return new HideCardViewCommand(new DelegateCommand(Bind, next));
    }

    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        return new BindCardCommand(success);
    }
}
