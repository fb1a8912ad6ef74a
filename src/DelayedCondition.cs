/*
 * Compares the flag with the current character's isDelayed, which is read at each evaluate and not
 * stored.
 */
using UnityEngine;

// STATE
//DelayedCondition-=Delayed

[SerializeAll]
class DelayedCondition : CurrentCharacterCondition
{
    bool condition;

    public DelayedCondition()
    {
    }

    public DelayedCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.isDelayed;
    }
}
