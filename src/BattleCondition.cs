/*
 * Matches a fixed flag against the current character's isInBattle, read at each evaluate, so one
 * object can test for being in battle (true) or out of it (false).
 */
using UnityEngine;

//TARGETS Character
//STATE
//BattleCondition-=StateChangeName

[SerializeAll]
class BattleCondition : CurrentCharacterCondition
{
    bool condition;

    public BattleCondition()
    {
    }

    public BattleCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.isInBattle;
    }
}
