/// <summary>
/// Turns a rolled face number into the side it shows.
/// </summary>
public delegate GenericDiceSide DiceToSide(int value);
