using System;

internal sealed class StatusParser : ComponentBase
{
    public TypeStatus primary;
    public ComponentBase secondary;
    public ComponentBase tertiary;

    /// <summary>
    /// The comparison is exact and case-sensitive.
    /// </summary>
    public static TypeStatus ParseStatus(string value)
    {
        if (value == "Active")
        {
            return TypeStatus.Active;
        }

        if (value == "Inactive")
        {
            return TypeStatus.Inactive;
        }

        // Any other value throws, and so does null.
        throw new ArgumentOutOfRangeException("Unknown status: " + value);
    }
}
