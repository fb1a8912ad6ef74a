using System;

/// <summary>
/// Regions a placement targets. ANY is its own value, not THIS | NEIGHBOURS, which yields the
/// neighbours followed by the base region.
/// </summary>
[Flags]
public enum RegionDirection
{
    THIS = 1 << 0,
    NEIGHBOURS = 1 << 1,
    ANY = 1 << 2
}
