using UnityEngine;

/// <summary>
/// Passes when the flag matches whether another hero is in the current hero's region.
/// </summary>
[SerializeAll]
class OthersInRegionCondition : CurrentCharacterCondition {

    public OthersInRegionCondition() { }

    public OthersInRegionCondition(bool condition) { this.condition = condition; }

    /// <summary>
    /// Regions are compared by name, so two regions that share a name count as the same region.
    /// </summary>
    private bool areOthersInRegion() {
        var otherCharacters = GameStateController.Get.GetOtherCharacters();
        foreach (Character character in otherCharacters) {
            if (character.location.region.name == GameStateController.Get.currentCharacter.location.region.name) {
                return true;
            }
        }
        return false;
    }

    public override bool evaluate() {
        return this.condition == this.areOthersInRegion();
    }

    private bool condition;
}
