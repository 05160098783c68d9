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
    private bool global;
    private bool ignoreCase;
    private bool multiline;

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

    public bool GetGlobal()
    {
        return global;
    }

    public void SetGlobal(bool value)
    {
        global = value;
    }

    public bool GetIgnoreCase()
    {
        return ignoreCase;
    }

    public void SetIgnoreCase(bool value)
    {
        ignoreCase = value;
    }

    public bool GetMultiline()
    {
        return multiline;
    }

    public void SetMultiline(bool value)
    {
        multiline = value;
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
