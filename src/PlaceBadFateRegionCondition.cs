/// <summary>
/// Passes when at least the given number of regions return from the region lookup with flag false.
/// </summary>
[SerializeAll]
class PlaceBadFateRegionCondition : CurrentCharacterCondition {
    public PlaceBadFateRegionCondition() { }

    public PlaceBadFateRegionCondition(int placeBadFate) { this.placeBadFate = placeBadFate; }

    public override bool evaluate() {
        return this.placeBadFate <= Region.GetRegionsWithFlag(false).Count;
    }

    private int placeBadFate;
}
