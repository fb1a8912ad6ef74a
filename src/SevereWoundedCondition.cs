/*
 * Compares the flag with anyActionToHealSevere() from the current character's actions, evaluated
 * anew on each call and not cached.
 */
using UnityEngine;

// STATE
//SevereWoundedCondition-=IsCanBeSevereWounded

[SerializeAll]
class SevereWoundedCondition : CurrentCharacterCondition
{
    bool condition;

    public SevereWoundedCondition()
    {
    }

    public SevereWoundedCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.characterActions.anyActionToHealSevere();
    }
}
