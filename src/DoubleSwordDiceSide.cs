/// <summary>
/// Two swords on one side at level 1, so it can satisfy a requirement for either of its parts.
/// </summary>
[SerializeAll]
public class DoubleSwordDiceSide : GenericDiceSide
{
    public DoubleSwordDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, diceType)
    {
    }

    public DoubleSwordDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.characterType = characterType;
        this.diceType = diceType;
        level = 1;
        elementar.Add(new SwordDiceSide(characterType, diceType));
        elementar.Add(new SwordDiceSide(characterType, diceType));
    }
}
