/*
 * Copies the fields of one dividend into each parameter dictionary it is given, so every record
 * ends up with the same market, ticker, dates, tax rate, amounts and quantity.
 */
using PortfolioManager.BusinessModel;
using System.Collections.Generic;

public static class DividendRecordWriter
{
  public static void WriteDividendRecords(
    Dividend target,
    IEnumerable<IDictionary<string, object>> parameters)
  {
    // The indexer adds a missing key or replaces an existing one, so values already in a record
    // are overwritten and other keys are left alone. An empty sequence does nothing.
    foreach (IDictionary<string, object> record in parameters)
    {
      record[StringResolver.GetString(-997496991)] = target.Market.MarketObject.TypeSafeMarketObjectID;
      record[StringResolver.GetString(-997496994)] = target.StockTicker.StockTickerObject.TypeSafeTickerBaseObjectID;
      record[StringResolver.GetString(-997501265)] = target.ExIncomeDate;
      record[StringResolver.GetString(-997496174)] = target.IncomePaymentDate;
      record[StringResolver.GetString(-997505335)] = target.CompanyTaxPercentRate;
      // Amount-like members are stored through .Value rather than as the wrapping object.
      record[StringResolver.GetString(-997495940)] = target.RatePerUnit.Value;
      record[StringResolver.GetString(-997495967)] = target.FrankedPercent;
      record[StringResolver.GetString(-997505384)] = target.WithHoldingTax.Value;
      // The income type is stored as its name string, not as the enum value.
      record[StringResolver.GetString(-997495980)] = target.IncomeType.ToString();
      record[StringResolver.GetString(-997507172)] = target.Quantity;
      record[StringResolver.GetString(-997496007)] = target.ImputationCreditAmount.Value;
      record[StringResolver.GetString(-997496018)] = target.UnfrankedAmount.Value;
      record[StringResolver.GetString(-997496044)] = target.FrankedAmount.Value;
      record[StringResolver.GetString(-997495816)] = target.NetIncomeAmount.Value;
    }
  }
}
