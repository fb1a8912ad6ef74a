/*
 * Compares the stored flag with whether Region.GetRegionsWithFlag(true) returns any region at all;
 * an empty list matches false.
 */
using System.Collections.Generic;

[SerializeAll]
class AnyRegionBadFateCondition : CurrentCharacterCondition {

    public AnyRegionBadFateCondition() { }

    public AnyRegionBadFateCondition(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        List<Region> regions = Region.GetRegionsWithFlag(true);

        return this.condition == (regions.Count > 0);
    }

    private bool condition;
}
