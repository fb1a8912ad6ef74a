/*
 * Compares the flag with areEnemies on the region of the current character's location, so false
 * passes in regions where areEnemies is false.
 */
using UnityEngine;

//TARGETS Character
//STATE
//CurrentRegionEnemyCondition-=IsEnemyRegion

[SerializeAll]
class CurrentRegionEnemyCondition : CurrentCharacterCondition
{
    bool condition;

    public CurrentRegionEnemyCondition()
    {
    }

    public CurrentRegionEnemyCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.location.region.areEnemies;
    }
}
