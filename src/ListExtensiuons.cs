using System.Collections.Generic;

public static class ListExtensiuons
{
    /// <summary>
    /// Shuffles in place (Fisher-Yates) with the engine's random numbers.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
