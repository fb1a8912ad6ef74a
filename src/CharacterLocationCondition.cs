/*
 * Tests whether a chosen character stands where the current character stands, comparing either
 * location names or region names. The constructor resolves the named character once through
 * GameStateController.GetCharacter and reads the sameRegion option. evaluate then compares the two
 * live positions on each call. It matches by region when either this object's matchByRegion or the
 * current character's isSupportMatchByRegion is set.
 */
using System.Collections;
using UnityEngine;

//TARGETS Character
//RANGE Location
//CharactersTypeLocationCondition-=Location-CharacterType
//CharactersPersonalLocationCondition-=Location-CharacterPersonal
//TrailResolveProgressFurtherCondition-=TrailType,Number || TrailType : [magic, combat, diplomacy]
//CharacterLocationCondition-=CharacterName,sameRegion

class CharacterLocationCondition : CurrentCharacterCondition
{
    Character character;

    public CharacterLocationCondition()
    {
    }

    /// <summary>
    /// Values are unboxed by cast, so sameRegion must hold a boxed bool or the cast throws
    /// InvalidCastException; a missing character key passes null to GetCharacter.
    /// </summary>
    public CharacterLocationCondition(System.Collections.Hashtable parameters)
    {
        string characterName = null;
        if (parameters["character"] != null)
            characterName = (string)parameters["character"];
        character = GameStateController.Get.GetCharacter(characterName);

        if (parameters["sameRegion"] != null)
            matchByRegion = (bool)parameters["sameRegion"];
        else
            matchByRegion = false;
    }

    public bool matchByRegion { get; private set; }

    public string LocationName
    {
        get
        {
            return character.location.name;
        }
    }

    public string RegionName
    {
        get
        {
            return character.location.region.name;
        }
    }

    public string TargetName
    {
        get
        {
            // This returns the region name when matchByRegion is set and the location name
            // otherwise, the names evaluate compares.
            if (matchByRegion)
                return RegionName;
            else
                return LocationName;
        }
    }

    public override bool evaluate()
    {
        // A disconnected character never matches, whatever the positions.
        if (character.disconnected)
            return false;

        if (matchByRegion || GameStateController.Get.currentCharacter.isSupportMatchByRegion)
            return character.location.region.name == GameStateController.Get.currentCharacter.location.region.name;
        else
            return character.location.name == GameStateController.Get.currentCharacter.location.name;
    }
}
