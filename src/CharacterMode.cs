using System;

/// <summary>
/// Who a dispatched task addresses; the underscored values are modifiers combined with ALL or
/// OTHERS, e.g. "OTHERS, _SELECT".
/// </summary>
[Flags]
public enum CharacterMode
{
    ALL = 1 << 0,
    OTHERS = 1 << 1,
    NAME = 1 << 2,
    _MOST_VP = 1 << 3,
    _SELECT = 1 << 4
}
