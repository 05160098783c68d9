using System.Collections;

public static class DictionaryExtensions2
{
	/// <summary>
	/// Copies the entries in enumeration order; an empty dictionary yields an empty list.
	/// </summary>
	public static InstrumentFormulaCollection<DictionaryEntry> ToEntryList(this IDictionary dictionary)
	{
		InstrumentFormulaCollection<DictionaryEntry> entries = new InstrumentFormulaCollection<DictionaryEntry>();
		foreach (DictionaryEntry entry in dictionary)
		{
			entries.Add(entry);
		}
		return entries;
	}
}
