/*
 * Compares the flag with the outcome of the roll: an AI character not in auto mode uses its AI's
 * isWin, and every other character uses RollDiceController's isSuccess, so an auto-mode AI follows
 * the shared dice controller.
 */
using UnityEngine;

// STATE
//RollResultSuccessCondition-=isWin

[SerializeAll]
class RollResultSuccessCondition : CurrentCharacterCondition
{
    bool condition;

    public RollResultSuccessCondition()
    {
    }

    public RollResultSuccessCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        if (GameStateController.Get.currentCharacter.isAIMode() && !GameStateController.Get.currentCharacter.isAutoMode())
            return condition == GameStateController.Get.currentCharacter.getAI().isWin;
        return condition == RollDiceController.Get.isSuccess;
    }
}
