/*
 * Static helpers that combine dictionaries through the indexer, so a key that is already present
 * has its value overwritten instead of causing an exception.
 */
using System.Collections.Generic;

public sealed class DictionaryExtensions
{
    /// <summary>
    /// Writes every pair from newProperties into dictionary, overwriting existing keys.
    /// </summary>
    public static void CopyEntries<TKey, TValue>(IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> newProperties)
    {
        foreach (var pair in newProperties)
        {
            dictionary[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Later dictionaries win: merging {a:1} then {a:2} gives {a:2}.
    /// </summary>
    public static Dictionary<TKey, TValue> Merge<TKey, TValue>(Dictionary<TKey, TValue>[] dictionaries)
    {
        Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
        foreach (var dictionary in dictionaries)
        {
            foreach (var entry in dictionary)
            {
                result[entry.Key] = entry.Value;
            }
        }

        return result;
    }
}
