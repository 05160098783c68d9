using System.Collections.Generic;
using System.Windows;

/// <summary>
/// Groups an account with its trade groups and brokerage formula; the sequence is stored as given,
/// so it is neither copied nor enumerated here.
/// </summary>
public sealed class AccountTradeContext
{
    private readonly PortfolioManager.DatabaseModel.AccountObject parameter1;
    private readonly IEnumerable<PortfolioManager.DatabaseModel.TradeGroupObject> parameter2;
    private readonly PortfolioManager.DatabaseModel.BrokerageFormulaObject parameter3;

    public AccountTradeContext(PortfolioManager.DatabaseModel.AccountObject a, IEnumerable<PortfolioManager.DatabaseModel.TradeGroupObject> b, PortfolioManager.DatabaseModel.BrokerageFormulaObject o)
    {
        this.parameter1 = a;
        this.parameter2 = b;
        this.parameter3 = o;
    }

    public PortfolioManager.DatabaseModel.AccountObject GetAccount()
    {
        return parameter1;
    }

    public IEnumerable<PortfolioManager.DatabaseModel.TradeGroupObject> GetTradeGroups()
    {
        return parameter2;
    }

    public PortfolioManager.DatabaseModel.BrokerageFormulaObject GetBrokerageFormula()
    {
        return parameter3;
    }
}
