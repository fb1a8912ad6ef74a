/*
 * Takes the dispatcher's current card or else the played task's card, and with condition true
 * passes while IsCardUsedInTurn reports it unused this turn; false inverts this.
 */
using UnityEngine;

//TARGETS Character
//STATE
//UseOncePerTurnCondition-=Bottom

[SerializeAll]
class UseOncePerTurnCondition : CurrentCharacterCondition
{
    bool condition;

    public UseOncePerTurnCondition()
    {
    }

    public UseOncePerTurnCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        var card = GameStateController.Get.currentCharacter.cardDispatcher.currentCard;
        if (card == null)
            card = GameStateController.Get.currentlyPlayedTask.CurrentCard();

        return condition == !GameStateController.Get.currentCharacter.IsCardUsedInTurn(card);
    }
}
