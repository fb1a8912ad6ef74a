/// <summary>
/// Regular or poisoned (severe) wound; card data gives 1 for REGULAR and 2 for POISONED.
/// </summary>
public enum WoundState
{
    NONE = 0,
    REGULAR = 1,
    POISONED = 2
}
