/// <summary>
/// A shield and a dodge on one side at level 1, so it can satisfy a requirement for either of its parts.
/// </summary>
[SerializeAll]
public class DoubleShieldDodgeDiceSide : GenericDiceSide
{
    public DoubleShieldDodgeDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, diceType)
    {
    }

    public DoubleShieldDodgeDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.characterType = characterType;
        this.diceType = diceType;
        level = 1;
        elementar.Add(new ShieldDiceSide(characterType, diceType));
        elementar.Add(new DodgeDiceSide(characterType, diceType));
    }
}
