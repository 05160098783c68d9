/*
 * Holds export settings as public mutable fields, plus a shared Default instance with every field
 * at its default value.
 */
using System;

public sealed class ExportOptions
{
    public static readonly ExportOptions Default = new ExportOptions();
    public ExportSource Source;
    public string Label;
    public object Tag;
    public int[] Indexes;
    public Nullable<int> OptionalId;
    public int Position;
    public bool IsActive;
    public SourceRange Mode;
    public int Limit;
}
