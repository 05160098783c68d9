/*
 * Copies every entry of a non-generic dictionary into a new list of DictionaryEntry values, in
 * enumeration order.
 */
using System.Collections;
using System.Collections.Generic;

public static class DictionaryExtensions2
{
	public static List<DictionaryEntry> ToEntryList(this IDictionary dictionary)
	{
		List<DictionaryEntry> entries = new List<DictionaryEntry>();
		foreach (DictionaryEntry entry in dictionary)
		{
			entries.Add(entry);
		}
		return entries;
	}
}
