// Stands in for the dice-rolling asset's Dice: each die thrown gets a face from UnityEngine.Random and settles after a short roll.
using System.Collections.Generic;
using UnityEngine;

public class Dice : MonoBehaviour
{
    const float RollTime = 1.5f;

    class Die { public string type; public int value; public float settleTime; }
    static readonly List<Die> allDice = new List<Die>();

    // roll is "<count>d<sides>", e.g. "1d6"; dieType names the die (its material).
    public static void Roll(string roll, string dieType, Vector3 spawnPoint, Vector3 force, Transform parent)
    {
        int d = roll.IndexOf('d');
        int count = d > 0 ? int.Parse(roll.Substring(0, d)) : 1, sides = int.Parse(roll.Substring(d + 1));
        for (int i = 0; i < count; i++)
            allDice.Add(new Die { type = dieType, value = Random.Range(1, sides + 1), settleTime = Time.time + RollTime });
    }

    public static void Clear() { allDice.Clear(); }

    public static bool rolling { get { return allDice.Exists(die => Time.time < die.settleTime); } }

    // Sum of the dice whose type starts with dieType ("" = all).
    public static int Value(string dieType)
    {
        int sum = 0;
        foreach (var die in ValueList(dieType)) sum += die.Value;
        return sum;
    }

    public static List<KeyValuePair<string, int>> ValueList(string dieType)
    {
        return allDice.FindAll(die => die.type.StartsWith(dieType, System.StringComparison.Ordinal))
            .ConvertAll(die => new KeyValuePair<string, int>(die.type, die.value));
    }
}
