internal static class Defaults3
{
    public static readonly FormulaValue DefaultSeverity = FormulaValue.Default;

    /// <summary>
    /// The same resolved text is used by ExceptionDetails for null items in a list.
    /// </summary>
    public static readonly string DefaultMessage = StringResolver.GetString(-997469879);
}
