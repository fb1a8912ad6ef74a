/*
 * Passes when the flag equals whether the current character's obsticlePhase is READY, so with
 * condition true only READY passes and with false every other phase passes.
 */
using UnityEngine;

//TARGETS Character
//STATE
//BeforeObstaclesResolveCondition-=IsBeforeObstaclesResolve

[SerializeAll]
class BeforeObstaclesResolveCondition : CurrentCharacterCondition
{
    bool condition;

    public BeforeObstaclesResolveCondition()
    {
    }

    public BeforeObstaclesResolveCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == (GameStateController.Get.currentCharacter.obsticlePhase == Character.ObsticlePhase.READY);
    }
}
