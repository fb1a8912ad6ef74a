/*
 * Compares the flag with anyActionToHeal() on the current character's actions, so false passes
 * only when that call returns false.
 */
using UnityEngine;

// STATE
//WoundedCondition-=IsCanBeWounded

[SerializeAll]
class WoundedCondition : CurrentCharacterCondition
{
    bool condition;

    public WoundedCondition()
    {
    }

    public WoundedCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.characterActions.anyActionToHeal();
    }
}
