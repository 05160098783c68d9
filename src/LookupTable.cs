/*
 * Wraps a dictionary from DataFeedGroupKey to DataFeedScheduler2, and GetEntries hands out the
 * live instance, so callers add to and remove from the table directly.
 */
using System.Collections.Generic;

public sealed class LookupTable
{
	private readonly System.Collections.Generic.Dictionary<DataFeedGroupKey, DataFeedScheduler2> entries;

	public LookupTable()
	{
		entries = new System.Collections.Generic.Dictionary<DataFeedGroupKey, DataFeedScheduler2>();
	}

	public Dictionary<DataFeedGroupKey, DataFeedScheduler2> GetEntries()
	{
		return entries;
	}
}
