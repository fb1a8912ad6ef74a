/*
 * Sorts strings with StringLogicalComparer when both are non-null; null sorts before any string,
 * and two nulls compare equal.
 */
using System.Collections.Generic;

/// <summary>
/// An alpha-numeric comparer. This is supposed to help numbers be sorted in a numeric order (i.e. '"row 1" < "row 4" < "row 100"').
/// </summary>

public class NumericComparer : IComparer<string>
{
	/// <summary>
	/// Compare two strings.
	/// </summary>

	public int Compare (string x, string y)
	{
		return (x is string && y is string) ? StringLogicalComparer.Compare(x, y) : (x == null ? (y == null ? 0 : -1) : 1);
	}
}
