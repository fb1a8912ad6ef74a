/*
 * Passes when the current character's location name equals the stored name under case-sensitive
 * ordinal string equality; LocationName exposes the stored name.
 */
using UnityEngine;

//TARGETS Character
//RANGE Location
    //ResetCardsLocation-=Location

[SerializeAll]
public class LocationCondition : CurrentCharacterCondition
{
    private string locationName;

    public LocationCondition()
    {
    }

    public LocationCondition(string locationName)
    {
        this.locationName = locationName;
    }

    public string LocationName
    {
        get
        {
            return locationName;
        }
    }

    public override bool evaluate()
    {
        return locationName == GameStateController.Get.currentCharacter.location.name;
    }
}
