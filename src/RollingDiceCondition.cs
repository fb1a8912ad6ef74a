/*
 * Compares the flag with DiceController's isRolling, read at each evaluate, so the result changes
 * as the dice start and stop.
 */
using UnityEngine;

// STATE
//RollingDiceCondition-=isRolling

[SerializeAll]
class RollingDiceCondition : CurrentCharacterCondition
{
    bool condition;

    public RollingDiceCondition()
    {
    }

    public RollingDiceCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == DiceController.Get.isRolling;
    }
}
