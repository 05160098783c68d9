/// <summary>
/// Holds a shared default formula value and a resolved default label.
/// </summary>
internal static class Defaults2
{
    public static readonly FormulaValue Undefined = FormulaValue.Default;
    public static string DefaultLabel => StringResolver.GetString(-997470170);
}
