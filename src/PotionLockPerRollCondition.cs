/*
 * Passes while RollDiceController's potionLockPerRoll differs from the type parsed at
 * construction, so the condition fails exactly while that lock is in force; e.g. All fails under
 * an All lock.
 */
using UnityEngine;

//TARGETS Character
//STATE
//PotionLockPerRollCondition-=N
    //0, All, Diplomacy, Combat, Magic

[SerializeAll]
class PotionLockPerRollCondition : CurrentCharacterCondition
{
    RollDiceController.PotionLockType condition;

    public PotionLockPerRollCondition()
    {
    }

    public PotionLockPerRollCondition(string condition)
    {
        this.condition = EnumUtils.Parse<RollDiceController.PotionLockType>(condition).Value;
    }

    public override bool evaluate()
    {
        return condition != RollDiceController.Get.potionLockPerRoll;
    }
}
