/*
 * With condition true, passes while the active card is not yet recorded as used this roll; the
 * card is the dispatcher's current card or, failing that, the played task's card.
 */
using UnityEngine;

//TARGETS Character
//STATE
//UseOncePerRollCondition-=Bottom

[SerializeAll]
class UseOncePerRollCondition : CurrentCharacterCondition
{
    bool condition;

    public UseOncePerRollCondition() {
    }

    public UseOncePerRollCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        var card = GameStateController.Get.currentCharacter.cardDispatcher.currentCard;
        if (card == null)
            card = GameStateController.Get.currentlyPlayedTask.CurrentCard();

        // An AI character outside auto mode keeps its own used record, while all other characters
        // consult RollDiceController.
        if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
            return condition == !GameStateController.Get.currentCharacter.getAI().IsUsed(card);
        return condition == !RollDiceController.Get.IsUsed(card);
    }
}
