/*
 * Copies the fields of one trust distribution into every row dictionary supplied, overwriting
 * values already stored under the same keys. With no rows, nothing is written.
 */
using System.Collections.Generic;
using PortfolioManager.BusinessModel;

public static class TrustDistributionExporter
{
	public static void FillDictionaries(TrustDistribution distribution, IEnumerable<IDictionary<string, object>> rows)
	{
		foreach (IDictionary<string, object> row in rows)
		{
			// Market and ticker go into the row as their type-safe object IDs, not as model
			// objects.
			row[StringResolver.GetString(-997496991)] = distribution.Market.MarketObject.TypeSafeMarketObjectID;
			row[StringResolver.GetString(-997496994)] = distribution.StockTicker.StockTickerObject.TypeSafeStockTickerObjectID;
			row[StringResolver.GetString(-997495831)] = distribution.ExIncomeDate;
			row[StringResolver.GetString(-997495849)] = distribution.IncomePaymentDate;
			// The income type is written as a string.
			row[StringResolver.GetString(-997495896)] = distribution.IncomeType.ToString();
			row[StringResolver.GetString(-997507172)] = distribution.Quantity;
			// Each monetary amount is unwrapped through Value, so the row holds the raw number,
			// while the dates and the quantity are stored as they are.
			row[StringResolver.GetString(-997495916)] = distribution.RatePerUnit.Value;
			row[StringResolver.GetString(-997501453)] = distribution.TotalGrossDistribution.Value;
			row[StringResolver.GetString(-997501474)] = distribution.TaxAssessableIncome.Value;
			row[StringResolver.GetString(-997501512)] = distribution.TaxDeferredIncome.Value;
			row[StringResolver.GetString(-997501536)] = distribution.CGTConcession.Value;
			row[StringResolver.GetString(-997501548)] = distribution.TotalTaxDeducted.Value;
			row[StringResolver.GetString(-997500291)] = distribution.TotalNetDistribution.Value;
			row[StringResolver.GetString(-997505384)] = distribution.WithholdingTax.Value;
		}
	}
}
