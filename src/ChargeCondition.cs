/*
 * Tests whether the active card has a ChargeValue above 0, looking at the dispatcher's current
 * card before the played task's card; a missing card counts as uncharged, so condition false then
 * passes.
 */
using UnityEngine;

//TARGETS Character
//STATE
//ChargeCondition-=IsChargeCard

[SerializeAll]
class ChargeCondition : CurrentCharacterCondition
{
    bool condition;

    public ChargeCondition() {
    }

    public ChargeCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        var card = GameStateController.Get.currentCharacter.cardDispatcher.currentCard;
        if (card == null)
            card = GameStateController.Get.currentlyPlayedTask.CurrentCard();

        return condition == (card != null && card.ChargeValue > 0);
    }
}
