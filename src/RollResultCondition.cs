/*
 * Compares the flag with whether a roll result exists: an AI character outside auto mode answers
 * through its AI's hasRollResult, and all others through RollDiceController's isOpen.
 */
using UnityEngine;

// STATE
//RollResultCondition-=isRollDice

[SerializeAll]
class RollResultCondition : CurrentCharacterCondition
{
    bool condition;

    public RollResultCondition()
    {
    }

    public RollResultCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
            return condition == GameStateController.Get.currentCharacter.getAI().hasRollResult;
        return condition == RollDiceController.Get.isOpen;
    }
}
