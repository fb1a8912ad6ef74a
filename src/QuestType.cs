/// <summary>
/// Quest deck family a hero draws from; UNKNOWN until the hero has chosen.
/// </summary>
public enum QuestType
{
    UNKNOWN,
    MAGIC,
    DIPLOMACY,
    COMBAT
}
