/*
 * Passes when the active card holds at least N charge, taking the dispatcher's current card first
 * and the played task's card as the fallback.
 */
using UnityEngine;

//TARGETS Character
//STATE
//ChargeAmountCondition-=N

[SerializeAll]
class ChargeAmountCondition : CurrentCharacterCondition
{
    int condition;

    public ChargeAmountCondition()
    {
    }

    public ChargeAmountCondition(int condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        var card = GameStateController.Get.currentCharacter.cardDispatcher.currentCard;
        if (card == null)
            card = GameStateController.Get.currentlyPlayedTask.CurrentCard();

        // No card counts as charge 0, e.g. N=2 passes with charge 3, and with no card only N of 0
        // or less passes.
        return condition <= (card != null ? card.ChargeValue : 0);
    }
}
