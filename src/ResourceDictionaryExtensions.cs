using System.Windows;

public static class ResourceDictionaryExtensions
{
    public static object GetResourceValue(this ResourceDictionary dictionary, object key)
    {
        // Reads through the dictionary's indexer; a missing key yields null rather than throwing.
        object result = dictionary[key];
        return result;
    }
}
