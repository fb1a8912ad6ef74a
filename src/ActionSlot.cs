using System;

/// <summary>
/// State bits of one action slot. A slot is free of a mark when masking it yields Active (0);
/// Unknown is the same empty mask, Wound1 an alias of Wound, WoundItem means any wound, and
/// JustUsed is the Used bit that resetUseFlag clears to make used actions playable again.
/// </summary>
[Flags]
public enum ActionSlot
{
    Active = 0,
    Unknown = Active,
    Wound = 1 << 0,
    Wound1 = Wound,
    Poison = 1 << 1,
    WoundAndPoison = Wound | Poison,
    WoundItem = WoundAndPoison,
    BadFate = 1 << 2,
    Used = 1 << 3,
    JustUsed = Used,
    PassiveMode = 1 << 4
}
