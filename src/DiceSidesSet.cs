/*
 * Models dice faces as a small type hierarchy and checks whether a roll meets a requirement. A
 * GenericDiceSide is either a leaf face at level 0 or a composite whose elementar children are the
 * leaves it stands for, and matching compares runtime types and can look into those children.
 * matchDiceSides sorts both sets by level, then walks the requirement and marks each rolled side
 * it uses, so one rolled side counts only once. Each call also overwrites three static counters,
 * and marks stay on the side objects until ResetMark or mark(false) clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[SerializeAll]
public abstract class GenericDiceSide
{
    /// <summary>
    /// 0 marks a leaf face; getElementar looks into children only when this is nonzero.
    /// </summary>
    public int level = 0;
    /// <summary>
    /// Set once a requirement has used this side; matchWithAndMark skips sides that are marked.
    /// </summary>
    public bool marked = false;
    public Character.Type characterType;
    public DiceController.Mode diceType = DiceController.Mode.NONE;

    /// <summary>
    /// Leaves that a composite side stands for; the level-0 sides shown leave it empty.
    /// </summary>
    protected List<GenericDiceSide> elementar = new List<GenericDiceSide>();

    public GenericDiceSide()
    {
    }

    /// <summary>
    /// Matches by type only, and an unmarked second of the same runtime type is claimed. Otherwise,
    /// when elementar is true, it searches second's children recursively and marks the first
    /// unmarked one of its own type, so a sword inside a composite can meet a Sword requirement
    /// without marking the composite itself.
    /// </summary>
    public bool matchWithAndMark(GenericDiceSide second, bool elementar = true)
    {
        if (GetType() == second.GetType() && !second.marked)
        {
            second.marked = true;
            return true;
        }
        else if (elementar == true)
        {
            foreach (var subSecond in second.elementar)
            {
                if (matchWithAndMark(subSecond, true))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Recurses, so clearing a composite also clears its children.
    /// </summary>
    public void mark(bool value = true)
    {
        marked = value;
        foreach (var el in elementar)
        {
            el.mark(value);
        }
    }

    /// <summary>
    /// Same search as matchWithAndMark, but it ignores marks and changes nothing.
    /// </summary>
    public bool matchWith(GenericDiceSide second, bool elementar = true )
    {
        if (GetType() == second.GetType())
        {
            return true;
        }
        else if(elementar == true)
        {
            foreach(var subSecond in second.elementar)
            {
                if (matchWith(subSecond, true))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Flattens to leaves: a level-0 side yields itself, and any other side yields the joined
    /// leaves of its children.
    /// </summary>
    public List<GenericDiceSide> getElementar()
    {
        var res = new List<GenericDiceSide>();
        if (level == 0)
        {
            res.Add(this);
        }
        else
        {
            foreach (var el in elementar)
            {
                res.AddRange(el.getElementar());
            }
        }

        return res;
    }

    /// <summary>
    /// Drops the DiceSide suffix from the type name, so SwordDiceSide prints as Sword.
    /// </summary>
    public override string ToString()
    {
        var str = base.ToString();
        return str.Substring(0, str.Length - "DiceSide".Length);
    }
}

[SerializeAll]
public class DiceSidesSet
{
    public List<GenericDiceSide> diceSet = new List<GenericDiceSide>();
    /// <summary>
    /// When true, a requirement with no match does not end the check early, but the final result
    /// then needs at least one match.
    /// </summary>
    public bool anyMatchSucces = false;
    /// <summary>
    /// True means every requirement must be met; false means the first match decides success.
    /// </summary>
    public bool and = true;
    public bool matchElementar = true;

    /// <summary>
    /// Written by every matchDiceSides call and shared by all sets, so read them right after the
    /// call.
    /// </summary>
    public static int resultAbove = 0;
    public static int resultMatch = 0;
    public static int resultShort = 0;

	public DiceSidesSet()
    {
        
    }

    /// <summary>
    /// Sorts by level, highest first, so higher-level requirements are tried first. List.Sort is
    /// not stable, so sides of equal level can change order.
    /// </summary>
    public void sort()
    {
        diceSet.Sort(delegate (GenericDiceSide d1, GenericDiceSide d2)
        {
            int order = d1.level.CompareTo(d2.level);
            if (order != 0)
            {
                return -order;
            }
            
            return 0;
        });
    }

    /// <summary>
    /// Example with and true: requirement [Sword, Shield], roll [Sword, Dodge]. Sword marks the
    /// rolled Sword and resultMatch becomes 1. Shield finds nothing, so resultShort = 2 - 1 = 1 and
    /// the result is false. A later call on the same roll still sees the marked sides as used until
    /// ResetMark runs.
    /// </summary>
    public static bool matchDiceSides(DiceSidesSet conditionDiceSet, DiceSidesSet diceRollOutput)
    {
        conditionDiceSet.sort();
        diceRollOutput.sort();

        var success = true;
        var anySucces = false;
        var correctSides = 0;

        GenericDiceSide lastConditionSide = null;
        resultShort = 0;
        resultAbove = 0;
        resultMatch = 0;
        foreach (var conditionSide in conditionDiceSet.diceSet)
        {
            lastConditionSide = conditionSide;
            // success starts true but is cleared on every pass, so it stays true only for an empty
            // requirement.
            success = false;
            bool matched = false;
            foreach (var diceRoll in diceRollOutput.diceSet)
            {
                if (conditionSide.matchWithAndMark(diceRoll, conditionDiceSet.matchElementar))
                {
                    resultMatch++;
                    if (!conditionDiceSet.and)
                    {
                        return true;
                    }
                    anySucces = true;
                    matched = true;
                    break;
                }
            }
            if (!matched && conditionDiceSet.and && !conditionDiceSet.anyMatchSucces)
            {
                // correctSides counts the requirements met so far, so this is how many were still
                // missing.
                resultShort = (conditionDiceSet.diceSet.Count - correctSides);
                return false;
            }
            correctSides++;
        }
 
        if (success)
        {
            resultAbove = diceRollOutput.diceSet.Count;
            resultMatch = resultAbove;
        }
        else
        {
            // Remaining rolled sides that also match the last requirement count as extra hits
            // above what was needed. If the condition set is empty, lastConditionSide is null at this
            // point.
            foreach (var diceRoll in diceRollOutput.diceSet)
            {
                // Example: requirement [Sword], roll [Sword, Sword, Shield]. The first loop marked
                // the first Sword, and here the second Sword matches, giving resultAbove 1 and
                // resultMatch 2.
                if (lastConditionSide.matchWithAndMark(diceRoll, conditionDiceSet.matchElementar))
                {
                    resultAbove++;
                    resultMatch++;
                }
            }           
        }

        // With and true and every requirement met, this is true unless anyMatchSucces is set and
        // nothing matched. With and false and a non-empty requirement, this line is reached only
        // when nothing matched, so it returns false.
        return (success || conditionDiceSet.and == true) && (!conditionDiceSet.anyMatchSucces || anySucces);
    }

    public override string ToString()
    {
        return ToString(string.Empty);
    }

    /// <summary>
    /// Brackets each side with the text as a prefix, or as a suffix when useAsSuffix is set. The
    /// final Substring removes the last separator plus one space, so an OR set of Sword and Shield
    /// prints "[Sword]  [OR] [Shield]".
    /// </summary>
    public string ToString(string prefix, bool useAsSuffix = false)
    {
        var res = string.Empty;
        var suffix = string.Empty;
        if (useAsSuffix)
        {
            suffix = prefix;
            prefix = string.Empty;
        }
        var anyOrAll = and ? string.Empty : " [OR] ";

        foreach (var side in diceSet)
        {
            res += string.Format("[{0}{1}{2}] {3}", prefix, side.ToString(), suffix, anyOrAll);
        }
        if (string.IsNullOrEmpty(res))
        {
            return string.Empty;
        }
        return res.Substring(0, res.Length - 1 - anyOrAll.Length);
    }
    
    public void ResetMark()
    {
        foreach (var diceSide in diceSet)
        {
            diceSide.mark(false);
        }
    }

    /// <summary>
    /// Maps a name to a new side; an unknown name logs an error and returns null, which callers
    /// must handle.
    /// </summary>
    public static GenericDiceSide resolve(string name)
    {
        switch (name)
        {
            case "sword": return new SwordDiceSide();
            case "shield": return new ShieldDiceSide();
            case "dodge": return new DodgeDiceSide();
            case "sign": return new SignDiceSide();
            case "special": return new SpecialDiceSide();
            case "empty": return new EmptyDiceSide();
            case "double_sword": return new DoubleSwordDiceSide();
            case "double_shield": return new DoubleShieldDiceSide();
            case "double_shield_sword": return new DoubleShieldSwordDiceSide();
            case "double_shield_dodge": return new DoubleShieldDodgeDiceSide();
            default: UnityEngine.Debug.LogError("Uknown dice side: " + name); return null;
        }
    }
}

[SerializeAll]
public class SwordDiceSide : GenericDiceSide
{
    /// <summary>
    /// Leaf face. This overload chains to the other with NONE values and then overwrites diceType
    /// with its own argument, so characterType stays NONE; the sibling side classes below follow
    /// the same pattern.
    /// </summary>
    public SwordDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, DiceController.Mode.NONE )
    {
        this.diceType = diceType;
    }

    public SwordDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.characterType = characterType;
        this.diceType = diceType;
        level = 0;
    }
}

[SerializeAll]
public class ShieldDiceSide : GenericDiceSide
{
    public ShieldDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, DiceController.Mode.NONE)
    {
        this.diceType = diceType;
    }

    public ShieldDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.diceType = diceType;
        this.characterType = characterType;
        level = 0;
    }
}

[SerializeAll]
public class DodgeDiceSide : GenericDiceSide
{
    public DodgeDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, DiceController.Mode.NONE)
    {
        this.diceType = diceType;
    }

    public DodgeDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.diceType = diceType;
        this.characterType = characterType;
        level = 0;
    }
}

[SerializeAll]
public class SignDiceSide : GenericDiceSide
{
    public SignDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, DiceController.Mode.NONE)
    {
        this.diceType = diceType;
    }

    public SignDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.diceType = diceType;
        this.characterType = characterType;
        level = 0;
    }
}

[SerializeAll]
public class SpecialDiceSide : GenericDiceSide
{
    public SpecialDiceSide(DiceController.Mode diceType = DiceController.Mode.NONE) : this(Character.Type.NONE, DiceController.Mode.NONE)
    {
        this.diceType = diceType;
    }

    public SpecialDiceSide(Character.Type characterType, DiceController.Mode diceType = DiceController.Mode.NONE)
    {
        this.diceType = diceType;
        this.characterType = characterType;
        level = 0;
    }
}
