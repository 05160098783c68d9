/// <summary>
/// A text with a flag: the text constructor sets HasText to true, while the parameterless
/// constructor and CreateEmpty give an empty string with HasText false.
/// </summary>
public sealed class ValidationResult2
{
    public string Text;
    public bool HasText;

    public ValidationResult2(string text)
    {
        Text = text;
        HasText = true;
    }

    public ValidationResult2()
    {
        Text = string.Empty;
        HasText = false;
    }

    public static ValidationResult2 CreateEmpty()
    {
        return new ValidationResult2();
    }
}
