using System;

/// <summary>
/// One price record of a local end-of-day data file: date, open, high, low, close, volume and
/// change.
/// </summary>
public sealed class PriceBar
{
    public DateTime Timestamp { get; set; }

    public float Open { get; set; }

    public float High { get; set; }

    public float Low { get; set; }

    public float Close { get; set; }

    public float Volume { get; set; }

    public float Change { get; set; }
}
