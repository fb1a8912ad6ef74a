/// <summary>
/// Hints for the AI about what a card adds to a roll: sword, shield and special results, counted
/// once or per matched die ("sword", "shield"), and whether it rerolls an empty die.
/// </summary>
public class AiMeta
{
    public enum ReRoll
    {
        NONE,
        EMPTY
    }

    public int sword;
    public int shield;
    public int special;
    public string diceForeach;
    public ReRoll reroll;
}
