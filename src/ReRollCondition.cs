/*
 * Compares the flag with a re-roll state: an AI character not in auto mode reports it through its
 * AI object, and every other character through the result panel's isReRoll.
 */
using UnityEngine;

// STATE
//ReRollCondition-=Bottom

[SerializeAll]
class ReRollCondition : CurrentCharacterCondition
{
    bool condition;

    public ReRollCondition()
    {
    }

    public ReRollCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
            return condition == GameStateController.Get.currentCharacter.getAI().isReRoll;
        return condition == RollDiceController.Get.resultPanel.isReRoll;
    }
}
