/*
 * Passes when the number of characters returned under the ALL filter is at least N, e.g. N=3
 * passes with 3 or 4 characters and fails with 2.
 */
using UnityEngine;

//TARGETS Character
//RANGE Character
//PlayerAmount-=N
    // 2,3,4

[SerializeAll]
class PlayerAmountCondition : CurrentCharacterCondition
{
    int condition;

    public PlayerAmountCondition()
    {
    }

    public PlayerAmountCondition(int condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition <= GameStateController.Get.GetAllCharacters(GameStateController.CharacterFilter.ALL, null).Count;
    }
}
