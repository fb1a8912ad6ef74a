/// <summary>
/// Compares strings the way people read them: runs of digits compare by value, so "row 4" comes
/// before "row 100"; everything else compares by character, ignoring case.
/// </summary>
public static class StringLogicalComparer
{
    public static int Compare(string s1, string s2)
    {
        int i = 0, j = 0;
        while (i < s1.Length && j < s2.Length)
        {
            if (char.IsDigit(s1[i]) && char.IsDigit(s2[j]))
            {
                int start1 = i, start2 = j;
                while (i < s1.Length && char.IsDigit(s1[i])) i++;
                while (j < s2.Length && char.IsDigit(s2[j])) j++;
                string n1 = s1.Substring(start1, i - start1).TrimStart('0');
                string n2 = s2.Substring(start2, j - start2).TrimStart('0');
                // The longer number without leading zeros is the bigger one.
                int result = n1.Length != n2.Length ? n1.Length.CompareTo(n2.Length) : string.CompareOrdinal(n1, n2);
                if (result != 0)
                    return result;
            }
            else
            {
                int result = char.ToLowerInvariant(s1[i]).CompareTo(char.ToLowerInvariant(s2[j]));
                if (result != 0)
                    return result;
                i++;
                j++;
            }
        }
        return (s1.Length - i).CompareTo(s2.Length - j);
    }
}
