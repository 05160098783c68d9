/// <summary>
/// Exposes the shared null formula value and a resolved default message text.
/// </summary>
internal static class Defaults3
{
    public static readonly FormulaValue Null = FormulaValue.Null;

    public static string DefaultMessage => StringResolver.GetString(-997469879);
}
