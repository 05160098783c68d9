/*
 * Bundles an account, its trade groups and a brokerage formula into one read-only object so they
 * travel together; each value is stored as passed to the constructor and returned unchanged by its
 * getter, with no null checks.
 */
using System.Collections.Generic;
using System.Windows;

public sealed class AccountTradeContext
{
    private readonly PortfolioManager.DatabaseModel.AccountObject account;
    /// <summary>
    /// Kept as the given sequence, not copied, so a deferred query would run again on every
    /// enumeration.
    /// </summary>
    private readonly IEnumerable<PortfolioManager.DatabaseModel.TradeGroupObject> tradeGroups;
    private readonly PortfolioManager.DatabaseModel.BrokerageFormulaObject brokerageFormula;

    public AccountTradeContext(PortfolioManager.DatabaseModel.AccountObject account, IEnumerable<PortfolioManager.DatabaseModel.TradeGroupObject> tradeGroups, PortfolioManager.DatabaseModel.BrokerageFormulaObject brokerageFormula)
    {
        this.account = account;
        this.tradeGroups = tradeGroups;
        this.brokerageFormula = brokerageFormula;
    }

    public PortfolioManager.DatabaseModel.AccountObject GetAccount()
    {
        return account;
    }

    public IEnumerable<PortfolioManager.DatabaseModel.TradeGroupObject> GetTradeGroups()
    {
        return tradeGroups;
    }

    public PortfolioManager.DatabaseModel.BrokerageFormulaObject GetBrokerageFormula()
    {
        return brokerageFormula;
    }
}
