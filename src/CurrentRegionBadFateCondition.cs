/*
 * Passes when isFate on the region of the current character's location equals the flag; it is read
 * at each evaluate, so a move to another region changes the result.
 */
using UnityEngine;

//TARGETS Character
//STATE
//CurrentRegionBadFateCondition-=IsBadFateRegion

[SerializeAll]
class CurrentRegionBadFateCondition : CurrentCharacterCondition
{
    bool condition;

    public CurrentRegionBadFateCondition()
    {
    }

    public CurrentRegionBadFateCondition(bool condition)
    {
        this.condition = condition;
    }

    public override bool evaluate()
    {
        return condition == GameStateController.Get.currentCharacter.location.region.isFate;
    }
}
