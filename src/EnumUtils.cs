using System;

/// <summary>
/// Enum parsing for level data: names are matched exactly, flags may be combined as "A, B", and a
/// null or unknown name gives null.
/// </summary>
public static class EnumUtils
{
    public static T? Parse<T>(string value) where T : struct
    {
        T result;
        if (value != null && Enum.TryParse<T>(value, false, out result))
            return result;
        return null;
    }
}
