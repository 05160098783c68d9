using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// Base of the XML (de)serializers of a formula's parameters: each wraps one parameter object.
/// </summary>
public abstract class ParameterBase : ObjectXmlSerializer
{
    protected ParameterBase(LazyDataContext dataContext)
        : base(dataContext)
    {
    }

    public abstract ParameterObject ParameterObject { get; }
}
