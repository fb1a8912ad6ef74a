/// <summary>
/// Puts a card back into a deck: a given card into the shared deck of its type, or the card being
/// played into the given deck (its own type's deck when none). A card the current hero held is
/// discarded: it is remembered as the last discarded type, a good fate card thrown away by anyone
/// but Dandelion is kept for Dandelion to draw, and the card's discard task runs.
/// </summary>
class KillCardCommand : Command
{
    private UIDeck deck;
    private Card card;

    public KillCardCommand(UIDeck deck, Command next = null)
    {
        this.deck = deck;
        this.next = next;
    }

    public KillCardCommand(Card card, Command next = null)
    {
        this.card = card;
        this.next = next;
    }

    public override Command execute()
    {
        Card killed = card ?? GameStateController.Get.currentlyPlayedTask.CurrentCard();
        Character character = GameStateController.Get.currentCharacter;
        bool isDiscard = !killed.isQuest() && character != null && Card.GetOwner(killed.parentDeck ?? killed.lastParentDeck) == character;

        (deck ?? GameStateController.Get.GetDeck(killed.type)).KillCard(killed);

        if (!isDiscard)
            return next;
        character.lastDiscardedCardType = killed.type;
        if (killed.isType(Card.Type.FateGood) && character.characterType != Character.Type.DANDELION)
            GameStateController.Get.discardedGoodFateCardsByNotDadnelion.Push(killed.id);
        return killed.createDiscardCommand(next);
    }

    /// <summary>
    /// Discards the card being played to the shared deck of its type, once the card view is closed
    /// (a shown card's view goes with it).
    /// </summary>
    public static Command create(System.Collections.Hashtable json, Command success, Command fail)
    {
        return new HideCardViewCommand(new KillCardCommand((UIDeck)null, success));
    }
}
