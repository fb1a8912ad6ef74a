/*
 * Counts the game as rolling whenever DiceController is in any mode other than IDLE or the current
 * character is in battle, and compares that with the flag.
 */
using UnityEngine;

// STATE
//RollDiceModeCondition-=isRollDiceMode

[SerializeAll]
class RollDiceModeCondition : CurrentCharacterCondition
{
    bool condition;

    public RollDiceModeCondition()
    {
    }

    public RollDiceModeCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == (!DiceController.Get.IsRollDiceMode(DiceController.Mode.IDLE) || GameStateController.Get.currentCharacter.isInBattle);
    }
}
