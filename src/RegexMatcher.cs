/*
 * Script object holding a Regex next to its source text, flags string and global, ignore-case and
 * multiline booleans, each behind a plain getter and setter. The fields are independent: setting
 * the source or flags doesn't rebuild Value, and MatchAt uses only Value.
 */
using System.Text.RegularExpressions;

internal class RegexMatcher : ScriptObject
{
    public RegexMatcher(FormulaEngine engine)
        : base(engine)
    {
    }

    private Regex regex;
    private string source;
    private string flags;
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

    public string GetSource()
    {
        return source;
    }

    public void SetSource(string value)
    {
        source = value;
    }

    public string GetFlags()
    {
        return flags;
    }

    public void SetFlags(string value)
    {
        flags = value;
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

    public Match MatchAt(string text, double start)
    {
        // The double start is cast to int, truncating toward zero, so 3.9 becomes 3. Value must be
        // set first. A start below zero or past the text length makes Regex.Match throw
        // ArgumentOutOfRangeException.
        return Value.Match(text, (int)start);
    }
}
