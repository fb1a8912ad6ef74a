/*
 * Compares a flag fixed at construction with Region.AnyRegionEnemy(), read anew at each evaluate,
 * so passing false makes the check pass when that call returns false.
 */
using UnityEngine;

//TARGETS Character
//STATE
//AnyRegionEnemyCondition-=IsEnemyRegion

[SerializeAll]
class AnyRegionEnemyCondition : CurrentCharacterCondition
{
    bool condition;

    public AnyRegionEnemyCondition()
    {
    }

    public AnyRegionEnemyCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == Region.AnyRegionEnemy();
    }
}
