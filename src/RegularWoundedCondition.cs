/*
 * Compares the flag with anyActionToHealRegular() on the current character's actions, so true
 * passes only when that call returns true.
 */
using UnityEngine;

// STATE
//RegularWoundedCondition-=IsCanBeWounded

[SerializeAll]
class RegularWoundedCondition : CurrentCharacterCondition
{
    bool condition;

    public RegularWoundedCondition()
    {
    }

    public RegularWoundedCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.characterActions.anyActionToHealRegular();
    }
}
