/*
 * Domain entry layered on a base entry: it takes its domain name from that base and keeps an
 * expression string that serves as its own name.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;

/// <summary>
/// the implementation of <see cref="DomainEntryBase"/> that is based on another domain entry
/// </summary>
public sealed class ParentedDomainEntry : DomainEntryBase
{
    private readonly BaseDomainEntry _BaseDomainEntry;
    private readonly string _Expression;

    public ParentedDomainEntry(int order, BaseDomainEntry baseDomainEntry, string expression) : base(order)
    {
        _BaseDomainEntry = baseDomainEntry;
        _Expression = expression;
    }

    public BaseDomainEntry GetBaseEntry() => _BaseDomainEntry;

    public override string DomainName => GetBaseEntry().DomainName;

    public string GetName() => _Expression;

    /// <summary>
    /// With domain name "Trade" and expression "Fee", this gives "Trade【Fee】".
    /// </summary>
    public override string FullDomainName => string.Format("{0}【{1}】", DomainName, GetName());
}
