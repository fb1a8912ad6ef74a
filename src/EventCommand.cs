/*
 * Shows an event card sent by a character and holds the chain until the card is dismissed.
 * EventCommand builds the card from a description table with the sender's avatar name as
 * subheader, puts it on top of the event deck, opens the card view, and returns an
 * ExecuteEventCallbackCommand as the next step. A card selection (interactive) or the view hiding
 * (passive) calls OnDone, which appends the draw, kill and cleanup steps. The static sender field
 * is shared state: it is set when the card is shown and cleared once the card leaves the deck.
 */
using UnityEngine;
using System.Collections;

class EventCommand : ModedCommand
{
    private string id;
    private object task;
    private object description;
    private Character sender;

    public EventCommand(Character sender, string id, object task, object description, Command next = null)
    {
        this.id = id;
        this.next = next;
        this.task = task;
        this.description = description;
        this.sender = sender;
    }

    Command executeInternal(bool isInteractive)
    {
        CardDesctiption desription = CardFactory.Get.createCardDescription((Hashtable)description, null);
        desription.subheader = sender.avatarName;

        Card card = CardFactory.createCard(Card.Type.Event, desription, id);
        card.drawTask = new Task(task, card);
        UIDeck eventDeck = GameStateController.Get.EventDeck;
        eventDeck.AddTop(card);
        eventDeck.InstantiateCard(card);

        ExecuteEventCallbackCommand callback = new ExecuteEventCallbackCommand(card, next);
        ExecuteEventCallbackCommand.sender = sender;

        if (isInteractive)
        {
            card.view.onCardSelected = (c) => { callback.OnDone(); return true; };
        }
        else
        {
            CardViewController.Get.onHide += callback.OnDone;
        }
        next = callback;

        CardViewController.Get.Show(card, UICardBase.Action.Show, UICardBase.Position.Any, isInteractive ? UICardBase.State.SELECT_SIMPLE : UICardBase.State.VIEW_AUTO);

        return next;
    }

    public override Command executeInteractive()
    {
        return executeInternal(true);
    }

    public override Command executePassive()
    {
        return executeInternal(false);
    }
}

class ExecuteEventCallbackCommand : CallbackCommand
{
    private Card eventCard;

    public ExecuteEventCallbackCommand(Card eventCard, Command next = null)
    {
        this.next = next;
        this.eventCard = eventCard;
    }

    public static Character sender = null;

    public void OnDone()
    {
        UIDeck deck = GameStateController.Get.EventDeck;
        // Each assignment wraps the chain built so far, so the steps run in reverse order of
        // building: hide the view, kill the card, run its draw, then remove it from the deck and
        // clear sender before the original next.
        next = new DelegateCommand(() =>
        {
            deck.Remove(eventCard);
            sender = null;
        }
        , next);

        next = eventCard.createDrawCommand(next);
        next = new HideCardViewCommand(new KillCardCommand(deck, next));
        isDone = true;
    }

}
