/*
 * Writes values into each dictionary row in place, either three columns taken from one conversion
 * rate and its source and target currency codes, or one named column set to a catalog default for
 * an entry.
 */
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Parameter;

public sealed class CurrencyRowEnricher
{
    public static void FillConversionColumns(CurrencyConversionRateObject rate, IEnumerable<IDictionary<string, object>> rows)
    {
        foreach (var row in rows)
        {
            // Column keys come from StringResolver, and decimal.Zero is passed to MapOrDefault as
            // the fallback for the rate.
            row[StringResolver.GetString(-997496944)] =
                FunctionalExtensions.MapOrDefault(rate, r => r.ConversionRate, decimal.Zero);

            // The currency is first taken by MapIfNotDefault, then its Code is mapped with an
            // empty string as fallback.
            row[StringResolver.GetString(-997497818)] =
                FunctionalExtensions.MapOrDefault(
                    FunctionalExtensions.MapIfNotDefault(rate, r => r.SourceCurrencyObject),
                    c => c.Code,
                    string.Empty);

            row[StringResolver.GetString(-997497843)] =
                FunctionalExtensions.MapOrDefault(
                    FunctionalExtensions.MapIfNotDefault(rate, r => r.TargetCurrencyObject),
                    c => c.Code,
                    string.Empty);
        }
    }

    public static void FillColumnFromEntry(DomainEntryBase entry, string column, IEnumerable<IDictionary<string, object>> rows)
    {
        // Looked up once before the loop, so every row gets the same Value.
        OptionalValue<object> defaultValue = DomainCatalog.GetInstance().GetDefaultValue(entry, column);

        foreach (var row in rows)
        {
            row[column] = defaultValue.Value;
        }
    }
}
