using System.Collections.Generic;

/// <summary>
/// I enumerable extensions.
/// </summary>
public static class IEnumerableExtensions
{
	public static bool Empty<T>(this IEnumerable<T> self)
	{
		// Asks only for the first element, so even an endless sequence returns at once.
		return !self.GetEnumerator().MoveNext();
	}

	public static int CountByIterating<T>(this IEnumerable<T> self)
	{
		// Walks every element even when a Count exists. It never returns on an endless sequence.
		int count = 0;
		var iter = self.GetEnumerator();
		while (iter.MoveNext())
		{
			count += 1;
		}
		return count;
	}

	/// <summary>
	/// True for null and for a sequence with no element, a string among them.
	/// </summary>
	public static bool IsNullOrEmpty<T>(this IEnumerable<T> self)
	{
		return self == null || self.Empty();
	}
}
