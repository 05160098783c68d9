using System.Text.RegularExpressions;

internal class RegexMatcher : ScriptObject
{
    public RegexMatcher(FormulaEngine engine)
        : base(engine)
    {
    }

    private Regex regex;
    private string name;
    private string code;
    private bool isActive;
    private bool isVisible;
    private bool isEnabled;

    public override string Label
    {
        get { return StringResolver.GetString(-997470097); }
    }

    public Regex Value
    {
        get { return regex; }
        set { regex = value; }
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public bool GetIsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    /// <summary>
    /// The start position is truncated toward zero, so 3.9 starts matching at index 3. Throws if
    /// Value has not been set.
    /// </summary>
    public Match MatchAt(string text, double start)
    {
        return Value.Match(text, (int)start);
    }
}
