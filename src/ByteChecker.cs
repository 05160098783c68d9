using System;

/// <summary>
/// Checksum StringResolver mixes into its key. The code it was computed by is not in the first
/// commit, and no hidden-string resource is there to read: it refuses.
/// </summary>
internal static class ByteChecker
{
	internal static long pdw()
	{
		throw new NotSupportedException("The hidden-string resource is not available.");
	}
}
