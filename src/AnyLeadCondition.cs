/// <summary>
/// True when the current character's lead.leadSum() is at least the stored anyLead threshold; for
/// example, 2 &lt;= 3 passes.
/// </summary>
[SerializeAll]
class AnyLeadCondition : CurrentCharacterCondition {
    public AnyLeadCondition() { }

    public AnyLeadCondition(int anyLead) { this.anyLead = anyLead; }

    public override bool evaluate() {
        return this.anyLead <= GameStateController.Get.currentCharacter.lead.leadSum();
    }

    private int anyLead;
}
