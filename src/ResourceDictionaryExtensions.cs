using System.Windows;

public static class ResourceDictionaryExtensions
{
    public static object GetResourceValue(this ResourceDictionary dictionary, object key)
    {
        // Casts to the generic dictionary interface to use TryGetValue; a missing key yields null
        // rather than throwing.
        System.Collections.Generic.IDictionary<object, object> entries = (System.Collections.Generic.IDictionary<object, object>)dictionary;
        object result;
        entries.TryGetValue(key, out result);
        return result;
    }
}
