/// <summary>
/// Computes a 32-bit FNV-1a hash over the string's UTF-16 chars, and returns 0 for a null string.
/// </summary>
internal sealed class Fnv1aHash
{
    internal static uint ComputeFnvHash(string text)
    {
        uint hash = 0;
        if (text != null)
        {
            hash = 2166136261u;
            for (int index = 0; index < text.Length; index++)
            {
                hash = (text[index] ^ hash) * 16777619u;
            }
        }
        return hash;
    }
}
