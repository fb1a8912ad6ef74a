/*
 * Parses the card type name once via CardFactory.cardTypeParser, then passes when the current
 * character's lastDiscardedCardType equals it.
 */
using UnityEngine;

// STATE
//OnDiscardCardCondition-=cardType

class OnDiscardCardCondition : CurrentCharacterCondition
{
    Card.Type condition;

    public OnDiscardCardCondition()
    {
    }

    public OnDiscardCardCondition(string condition)
    {
        this.condition = CardFactory.cardTypeParser(condition);
    }

    public override bool evaluate()
    {
        return GameStateController.Get.currentCharacter.lastDiscardedCardType == condition;
    }
}
