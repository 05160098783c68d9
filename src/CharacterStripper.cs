/// <summary>
/// Returns a copy of value keeping, in order, only characters absent from charsToRemove; a null
/// value returns null and an empty value returns an empty string.
/// </summary>
internal sealed class CharacterStripper
{
    public static string RemoveChars(string value, string charsToRemove)
    {
        if (value == null)
        {
            return null;
        }
        var stringBuilder = new System.Text.StringBuilder();
        foreach (char c in value)
        {
            if (charsToRemove.IndexOf(c) < 0)
            {
                stringBuilder.Append(c);
            }
        }
        return stringBuilder.ToString();
    }
}
