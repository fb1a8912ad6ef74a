/// <summary>
/// Combines three cases: BeforeObstaclesResolveCondition together with
/// CurrentRegionBadFateCondition, or BadFateOnLastAction, or a last action tagged FastMove. The
/// flag builds the first three and is also compared with the combined result.
/// </summary>
[SerializeAll]
class BadFateOnLastActionOrBeforeObstacleResolve : CurrentCharacterCondition {
    public BadFateOnLastActionOrBeforeObstacleResolve() { }

    public BadFateOnLastActionOrBeforeObstacleResolve(bool condition) { this.condition = condition; }

    public override bool evaluate() {
        return this.condition == ((
            new BeforeObstaclesResolveCondition(this.condition).evaluate() &&
            new CurrentRegionBadFateCondition(this.condition).evaluate()) || 
            new BadFateOnLastAction(this.condition).evaluate() ||
            new OnLastActionCondition(UIAction.ActionTag.FastMove).evaluate());
    }

    private bool condition;
}
