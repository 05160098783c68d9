using System.Collections.Generic;

public sealed class Registry
{
    private int revision;
    private readonly Dictionary<string, ColumnMap> variables;
    private readonly Dictionary<string, CollectionCache> functions;

    public Registry()
    {
        SetRevision(0);
        variables = new Dictionary<string, ColumnMap>();
        functions = new Dictionary<string, CollectionCache>();
    }

    public int GetRevision()
    {
        return revision;
    }

    public void SetRevision(int value)
    {
        revision = value;
    }

    public Dictionary<string, ColumnMap> GetVariables()
    {
        return variables;
    }

    public Dictionary<string, CollectionCache> GetFunctions()
    {
        return functions;
    }
}
