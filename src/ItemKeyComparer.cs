/*
 * Treats function signatures as equal when their heads are equal, and hashes the head, so sets and
 * dictionaries group signatures by head alone.
 */
using System.Collections.Generic;

internal sealed class ItemKeyComparer : IEqualityComparer<FunctionSignature>
{
	public bool Equals(FunctionSignature x, FunctionSignature y)
	{
		return x.GetHead() == y.GetHead();
	}

	public int GetHashCode(FunctionSignature obj)
	{
		return obj.GetHead().GetHashCode();
	}
}
