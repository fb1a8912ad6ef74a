/*
 * Builds a single shared table from die key strings to delegates. Each delegate turns a rolled
 * face value into a new dice-side object tagged with that die's Mode and, for character dice, its
 * Character.Type. The private constructor fills the table with nine entries, one per die, and the
 * static Get property hands out the one instance. Callers look up a die by its key in dices and
 * invoke the delegate with the face value. Every call builds a fresh side object, so marks set on
 * a side during matching never carry over to a later roll.
 */
using System.Collections.Generic;

/// <summary>
/// Maps each die material name to a function that turns a face value from 1 to 6 into the symbol
/// side printed on that face. The keys must match the material names used in DiceController.Roll.
/// </summary>
public class DiceRollConverter
{
    /// <summary>
    /// The static field initializer runs the private constructor once, before Get first reads this
    /// field, so the table is complete by the time any caller sees it.
    /// </summary>
    private static readonly DiceRollConverter instance = new DiceRollConverter();
    /// <summary>
    /// Every caller gets this same object, so a change made through dices by one caller is seen by
    /// all others.
    /// </summary>
    public static DiceRollConverter Get { get { return instance; } }
    /// <summary>
    /// The field is public and mutable. Keys use the default case-sensitive, ordinal string
    /// comparison, so a key spelled with different case finds nothing. Reading a key that is not
    /// present with the indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, DiceToSide> dices = new Dictionary<string, DiceToSide>();

    /// <summary>
    /// Each block below defines one die's face table and then stores it under its key. Indexer
    /// assignment replaces an existing entry rather than throwing, so a repeated key would keep
    /// only the later delegate.
    /// </summary>
    private DiceRollConverter()
    {
        // Yarpen die: faces 1 and 4 both show double shield plus dodge, 2 and 5 show double
        // shield, 3 shows dodge, and 6 shows double shield plus sword.
        DiceToSide yarpenFunc = delegate (int value)
        {
            // Each value from 1 to 6 has its own case that returns at once. Any other value, such
            // as 0 or 7, leaves the switch and reaches the log and throw below.
            switch (value)
            {
                // Every side built for this die gets both Character.Type.YARPEN and Mode.YARPEN,
                // so code that reads characterType or diceType can tell where the side came from.
                case 1: return new DoubleShieldDodgeDiceSide(Character.Type.YARPEN, DiceController.Mode.YARPEN);
                case 2: return new DoubleShieldDiceSide(Character.Type.YARPEN, DiceController.Mode.YARPEN);
                case 3: return new DodgeDiceSide(Character.Type.YARPEN, DiceController.Mode.YARPEN);
                case 4: return new DoubleShieldDodgeDiceSide(Character.Type.YARPEN, DiceController.Mode.YARPEN);
                case 5: return new DoubleShieldDiceSide(Character.Type.YARPEN, DiceController.Mode.YARPEN);
                case 6: return new DoubleShieldSwordDiceSide(Character.Type.YARPEN, DiceController.Mode.YARPEN);
            }

            // Values outside 1 to 6 throw an exception. DiceController.fireDiceResult catches it
            // and waits for the dice to settle again.
            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-yarpen-1"] = yarpenFunc;

        // Universal die 1: four shields, one empty face and one sword. It leans toward defence,
        // unlike dice 2 and 3.
        DiceToSide universalFunc1 = delegate (int value)
        {
            switch (value)
            {
                // Universal sides use the constructor without a character argument, which leaves
                // characterType at NONE, so only diceType records which universal die was rolled.
                // For example, a value of 3 here gives a ShieldDiceSide with NONE and UNIVERSAL_1.
                case 1: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_1);
                case 2: return new EmptyDiceSide(DiceController.Mode.UNIVERSAL_1);
                case 3: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_1);
                case 4: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_1);
                case 5: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_1);
                case 6: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_1);
            }

            // Logging before the throw leaves the bad value in the Unity console even when a
            // caller catches the exception.
            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-universal-1"] = universalFunc1;

        // Universal die 2: four swords, one shield and one empty face.
        DiceToSide universalFunc2 = delegate (int value)
        {
            switch (value)
            {
                // The three universal dice share face kinds but not their layout. A value of 1
                // gives a shield on die 1 but a sword on dice 2 and 3, and 2 is the empty face on
                // all three.
                case 1: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_2);
                case 2: return new EmptyDiceSide(DiceController.Mode.UNIVERSAL_2);
                case 3: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_2);
                case 4: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_2);
                case 5: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_2);
                case 6: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_2);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-universal-2"] = universalFunc2;

        // Universal die 3: three swords, two shields and one empty face.
        DiceToSide universalFunc3 = delegate (int value)
        {
            switch (value)
            {
                case 1: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_3);
                case 2: return new EmptyDiceSide(DiceController.Mode.UNIVERSAL_3);
                case 3: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_3);
                case 4: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_3);
                case 5: return new ShieldDiceSide(DiceController.Mode.UNIVERSAL_3);
                case 6: return new SwordDiceSide(DiceController.Mode.UNIVERSAL_3);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-universal-3"] = universalFunc3;

        // Dandelion die: four dodge faces and two special faces.
        DiceToSide dandelionFunc = delegate (int value)
        {
            switch (value)
            {
                // Dandelion sides keep their character. A dodge from this die differs from a Triss
                // dodge only in characterType and diceType, which matchWith ignores because it
                // compares concrete types alone.
                case 1: return new DodgeDiceSide(Character.Type.DANDELION, DiceController.Mode.DANDELION);
                case 2: return new DodgeDiceSide(Character.Type.DANDELION, DiceController.Mode.DANDELION);
                case 3: return new DodgeDiceSide(Character.Type.DANDELION, DiceController.Mode.DANDELION);
                case 4: return new SpecialDiceSide(Character.Type.DANDELION, DiceController.Mode.DANDELION);
                case 5: return new DodgeDiceSide(Character.Type.DANDELION, DiceController.Mode.DANDELION);
                case 6: return new SpecialDiceSide(Character.Type.DANDELION, DiceController.Mode.DANDELION);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-dandelion-1"] = dandelionFunc;

        // Geralt die 1: two shields, two swords and two signs.
        DiceToSide geraltFuncDiceType1 = delegate (int value)
        {
            switch (value)
            {
                // The three Geralt dice all use Character.Type.GERALT and differ only in Mode,
                // GERALT_1 to GERALT_3, which is what tells their sides apart after a roll.
                case 1: return new ShieldDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_1);
                case 2: return new SwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_1);
                case 3: return new SignDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_1);
                case 4: return new ShieldDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_1);
                case 5: return new SignDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_1);
                case 6: return new SwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_1);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-geralt-1"] = geraltFuncDiceType1;

        // Geralt die 2: three signs, one dodge, one special and one sword.
        DiceToSide geraltFuncDiceType2 = delegate (int value)
        {
            switch (value)
            {
                case 1: return new DodgeDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_2);
                case 2: return new SignDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_2);
                case 3: return new SignDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_2);
                case 4: return new SpecialDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_2);
                case 5: return new SignDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_2);
                case 6: return new SwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_2);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-geralt-2"] = geraltFuncDiceType2;

        // Geralt die 3 is the only die with a double sword face, on 1. It also has three plain
        // swords, one sign and one special.
        DiceToSide geraltFuncDiceType3 = delegate (int value)
        {
            switch (value)
            {
                // A value of 1 here gives the double sword, while 2, 5 and 6 give a plain
                // SwordDiceSide, so four of the six faces carry a sword symbol.
                case 1: return new DoubleSwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_3);
                case 2: return new SwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_3);
                case 3: return new SignDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_3);
                case 4: return new SpecialDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_3);
                case 5: return new SwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_3);
                case 6: return new SwordDiceSide(Character.Type.GERALT, DiceController.Mode.GERALT_3);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        dices["d6-geralt-3"] = geraltFuncDiceType3;

        // Triss die: four special faces and two dodge faces.
        DiceToSide trisFunc = delegate (int value)
        {
            switch (value)
            {
                // This die uses Mode.TRIS with Character.Type.TRISS and is stored under d6-tris-1,
                // so lookups and comparisons must use these spellings exactly.
                case 1: return new SpecialDiceSide(Character.Type.TRISS, DiceController.Mode.TRIS);
                case 2: return new SpecialDiceSide(Character.Type.TRISS, DiceController.Mode.TRIS);
                case 3: return new SpecialDiceSide(Character.Type.TRISS, DiceController.Mode.TRIS);
                case 4: return new DodgeDiceSide(Character.Type.TRISS, DiceController.Mode.TRIS);
                case 5: return new SpecialDiceSide(Character.Type.TRISS, DiceController.Mode.TRIS);
                case 6: return new DodgeDiceSide(Character.Type.TRISS, DiceController.Mode.TRIS);
            }

            UnityEngine.Debug.Log("Invalid dice side: " + value);
            throw new System.ArgumentException("Invalid dice side: " + value);
        };
        // Callers rely on every delegate throwing for values outside 1 to 6, as each one here
        // does, so another die added to the table follows the same range.
        dices["d6-tris-1"] = trisFunc;
    }
}
