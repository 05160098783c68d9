using System;

/// <summary>
/// Thrown by a data feed plugin when the feed does not deliver the data asked for.
/// </summary>
public sealed class FeedException : Exception
{
    public FeedException(string message) : base(message)
    {
    }
}
