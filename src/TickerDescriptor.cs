/*
 * Holds a ticker's name, its feed range, open and close provider chains and a base value, each
 * with a plain getter and setter. The constructor copies the feed from the engine model's Config
 * when the engine has a model.
 */
#region Using


#endregion

#pragma warning disable 1591

internal sealed class TickerDescriptor
{
    private string name;

    private SourceRange feed;

    private ProviderChain open;

    private ProviderChain close;

    private FormulaValue baseObject;

    public TickerDescriptor(FormulaEngine engine, string name)
    {
        Name = name;
        ModelBase model = engine.GetModel();
        // Without a model the feed stays null until SetFeed is called. Open, close and the base
        // object always start null.
        if (model != null)
        {
            SetFeed(model.Config);
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public SourceRange GetFeed()
    {
        return feed;
    }

    public void SetFeed(SourceRange value)
    {
        feed = value;
    }

    public ProviderChain GetOpen()
    {
        return open;
    }

    public void SetOpen(ProviderChain value)
    {
        open = value;
    }

    public ProviderChain GetClose()
    {
        return close;
    }

    public void SetClose(ProviderChain value)
    {
        close = value;
    }

    public FormulaValue GetBaseObject()
    {
        return baseObject;
    }

    public void SetBaseObject(FormulaValue value)
    {
        baseObject = value;
    }
}

#pragma warning restore 1591
