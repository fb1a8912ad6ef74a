/*
 * Shows one card in the card view and continues through a DrawCardCallbackCommand built around
 * next, so a selection or a closed view decides how the chain goes on. AutoShowCardCommand is the
 * same show with the VIEW_AUTO state.
 */
using UnityEngine;
using UnityEngine.Assertions;
class ShowCardCommand : Command
{
    private Card card;
    private UICardBase.State state;
    private DrawCardCallbackCommand command;
    private UICardBase.Action action;
    public ShowCardCommand(Card card, UICardBase.State state = UICardBase.State.VIEW, Command next = null, bool drawCardOnDone = true, UICardBase.Action action = UICardBase.Action.Show, float autoContinueDelay = -1)
    {
        this.card = card;
        this.state = state;
        this.next = next;
        this.action = action;
        // With drawCardOnDone set, a human's single pick is drawn before next; closing with no
        // pick goes straight to next.
        this.command = new DrawCardCallbackCommand(next, drawCardOnDone);
        // Any positive delay closes the view by itself; the default of -1 waits for the player.
        if (autoContinueDelay > 0) this.command.SetAutoDone(autoContinueDelay);
    }
    public override Command execute()
    {
        var showCard = new DelegateCommand(() => {

            var cardView = card.Instatiate();
            cardView.onCardSelected = command.OnCardSelected;
            // OnDone removes itself from onHide again, so closing the view finishes the draw only
            // once.
            CardViewController.Get.onHide += command.OnDone;
            CardViewController.Get.Show(card, action, UICardBase.Position.Any, state);
        }, command);

        // Any open card view is hidden before this card is shown, and the callback runs after the
        // show.
        return new HideCardViewCommand(showCard);
    }
}
class AutoShowCardCommand : Command
{
    private Card card;

    public AutoShowCardCommand(Card card, Command next = null)
    {
        this.card = card;
        this.next = next;
    }
    public override Command execute()
    {
        return new ShowCardCommand(card,state:UICardBase.State.VIEW_AUTO,next:next);
    }
}
