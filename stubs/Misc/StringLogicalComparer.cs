// Stands in for the StringLogicalComparer snippet: natural order, runs of digits compared as numbers ("row 4" < "row 100").
using System;

public static class StringLogicalComparer
{
    public static int Compare(string s1, string s2)
    {
        int i = 0, j = 0;
        while (i < s1.Length && j < s2.Length)
        {
            if (char.IsDigit(s1[i]) && char.IsDigit(s2[j]))
            {
                int a = i, b = j;
                while (i < s1.Length && char.IsDigit(s1[i])) i++;
                while (j < s2.Length && char.IsDigit(s2[j])) j++;
                string n1 = s1.Substring(a, i - a).TrimStart('0'), n2 = s2.Substring(b, j - b).TrimStart('0');
                int c = n1.Length != n2.Length ? n1.Length.CompareTo(n2.Length) : string.CompareOrdinal(n1, n2);
                if (c != 0) return c;
            }
            else
            {
                int c = string.Compare(s1, i++, s2, j++, 1, StringComparison.CurrentCultureIgnoreCase);
                if (c != 0) return c;
            }
        }
        return (s1.Length - i).CompareTo(s2.Length - j);
    }
}
