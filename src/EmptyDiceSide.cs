/// <summary>
/// Blank side; matches nothing but another blank.
/// </summary>
[SerializeAll]
public class EmptyDiceSide : GenericDiceSide
{
    public EmptyDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, diceType)
    {
    }

    public EmptyDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.characterType = characterType;
        this.diceType = diceType;
        level = 0;
    }
}
