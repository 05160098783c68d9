using System.Collections.Generic;

public sealed class Registry
{
    private int revision;
    private readonly Dictionary<string, PropertyLink> variables;
    private readonly Dictionary<string, EnumerablePropertyLink> functions;

    public Registry()
    {
        SetRevision(0);
        variables = new Dictionary<string, PropertyLink>();
        functions = new Dictionary<string, EnumerablePropertyLink>();
    }

    public int GetRevision()
    {
        return revision;
    }

    public void SetRevision(int value)
    {
        revision = value;
    }

    public Dictionary<string, PropertyLink> GetVariables()
    {
        return variables;
    }

    public Dictionary<string, EnumerablePropertyLink> GetFunctions()
    {
        return functions;
    }
}
