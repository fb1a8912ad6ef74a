public static class StringExtensions
{
    /// <summary>
    /// Upper-cases the first letter and lower-cases the rest, e.g. "DEFENSE" gives "Defense".
    /// </summary>
    public static string UppercaseFirst(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        return char.ToUpper(text[0]) + text.Substring(1).ToLower();
    }
}
