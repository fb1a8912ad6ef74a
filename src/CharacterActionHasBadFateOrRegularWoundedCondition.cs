/// <summary>
/// Compares the stored flag with whether the current character's actions report
/// anyBadFateActionToRemove() or anyActionToHealRegular(). With false, both calls must return
/// false.
/// </summary>
[SerializeAll]
class CharacterActionHasBadFateOrRegularWoundedCondition : CurrentCharacterCondition {

    public CharacterActionHasBadFateOrRegularWoundedCondition() { }

    public CharacterActionHasBadFateOrRegularWoundedCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == (GameStateController.Get.currentCharacter.characterActions.anyBadFateActionToRemove()
            || GameStateController.Get.currentCharacter.characterActions.anyActionToHealRegular());
    }

    private bool condition;
}
