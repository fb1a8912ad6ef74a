/// <summary>
/// Kind of token the hand places or removes, for its messages and penalties.
/// </summary>
public enum HandPlaceType
{
    Wound,
    Poison,
    PoisonWound,
    BadFate,
    Heal,
    RemoveBadFate
}
