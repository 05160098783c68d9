using System.Globalization;
using System.Resources;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Entity labels and messages of the database object validators.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static partial class Constants
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.DatabaseModel.Constants", typeof(Constants).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string CloseForexTradeType => GetString("CloseForexTradeType");
        public static string CloseFuturesTradeType => GetString("CloseFuturesTradeType");
        public static string CloseShareMarginTradeType => GetString("CloseShareMarginTradeType");
        public static string CloseShareTradeType => GetString("CloseShareTradeType");
        public static string CsvDataColumnFieldTypeIsNotUnique => GetString("CsvDataColumnFieldTypeIsNotUnique");
        public static string CsvDataColumnIndexIsNotUnique => GetString("CsvDataColumnIndexIsNotUnique");
        public static string CsvDataColumnNameIsNotUnique => GetString("CsvDataColumnNameIsNotUnique");
        public static string CsvDataColumnTypeAndFieldType => GetString("CsvDataColumnTypeAndFieldType");
        public static string CsvDataTemplateNameIsNotUnique => GetString("CsvDataTemplateNameIsNotUnique");
        public static string CsvDataTemplateNewType => GetString("CsvDataTemplateNewType");
        public static string CsvDataTemplateObjectValidatorType => GetString("CsvDataTemplateObjectValidatorType");
        public static string DividendType => GetString("DividendType");
        public static string InputTickerSymbolsType => GetString("InputTickerSymbolsType");
        public static string InstrumentFormulaNameIsNotUnique => GetString("InstrumentFormulaNameIsNotUnique");
        public static string InstrumentFormulaNewType => GetString("InstrumentFormulaNewType");
        public static string InstrumentFormulaType => GetString("InstrumentFormulaType");
        public static string LayoutNameIsNotUnique => GetString("LayoutNameIsNotUnique");
        public static string LayoutObjectNewType => GetString("LayoutObjectNewType");
        public static string LayoutObjectType => GetString("LayoutObjectType");
        public static string MarketNameIsNotUnique => GetString("MarketNameIsNotUnique");
        public static string MarketNewType => GetString("MarketNewType");
        public static string MarketTradingHoursTemplateNewType => GetString("MarketTradingHoursTemplateNewType");
        public static string MarketTradingHoursTemplateObjectValidatorNameIsNotUnique => GetString("MarketTradingHoursTemplateObjectValidatorNameIsNotUnique");
        public static string MarketTradingHoursTemplateObjectValidatorTradingHoursTimesOverlap => GetString("MarketTradingHoursTemplateObjectValidatorTradingHoursTimesOverlap");
        public static string MarketTradingHoursTemplateType => GetString("MarketTradingHoursTemplateType");
        public static string MarketType => GetString("MarketType");
        public static string OpenForexTradeType => GetString("OpenForexTradeType");
        public static string OpenFuturesTradeType => GetString("OpenFuturesTradeType");
        public static string OpenShareMarginTradeType => GetString("OpenShareMarginTradeType");
        public static string OutputFieldFormulaNewType => GetString("OutputFieldFormulaNewType");
        public static string OutputFieldFormulaType => GetString("OutputFieldFormulaType");
        public static string StockSplitType => GetString("StockSplitType");
        public static string TickerChangeType => GetString("TickerChangeType");
        public static string TickerSymbolIsNotUnique => GetString("TickerSymbolIsNotUnique");
        public static string TradeExpenseFormulaNameIsNotUnique => GetString("TradeExpenseFormulaNameIsNotUnique");
        public static string TradeExpenseFormulaNewType => GetString("TradeExpenseFormulaNewType");
        public static string TradeExpenseFormulaType => GetString("TradeExpenseFormulaType");
        public static string TradeExpenseNameIsNotUnique => GetString("TradeExpenseNameIsNotUnique");
        public static string TradeExpenseNewType => GetString("TradeExpenseNewType");
        public static string TradeExpenseTransactionDateTimeIsEarlierThanTransactionDateTime => GetString("TradeExpenseTransactionDateTimeIsEarlierThanTransactionDateTime");
        public static string TradeExpenseType => GetString("TradeExpenseType");
        public static string TradeGroupNewType => GetString("TradeGroupNewType");
        public static string TradeGroupObjectValidatorNameIsNotUnique => GetString("TradeGroupObjectValidatorNameIsNotUnique");
        public static string TradeGroupType => GetString("TradeGroupType");
        public static string TradeGroupUnionNewType => GetString("TradeGroupUnionNewType");
        public static string TradeGroupUnionObjectValidatorNameIsNotUnique => GetString("TradeGroupUnionObjectValidatorNameIsNotUnique");
        public static string TradeGroupUnionType => GetString("TradeGroupUnionType");
        public static string TradesFilterType => GetString("TradesFilterType");
        public static string TradingNoteNewType => GetString("TradingNoteNewType");
        public static string TradingNoteType => GetString("TradingNoteType");
        public static string AccountTransactionType => GetString("AccountTransactionType");
        public static string CurrencyConversionMapType => GetString("CurrencyConversionMapType");
        public static string CurrencyConversionRateType => GetString("CurrencyConversionRateType");
        public static string TrustDistributionType => GetString("TrustDistributionType");
        public static string OpenShareTradeType => GetString("OpenShareTradeType");
        public static string PayoutType => GetString("PayoutType");
        public static string MarketTradingHoursPeriodType => GetString("MarketTradingHoursPeriodType");
        public static string TrustDistributionObjectValidatorMessage => GetString("TrustDistributionObjectValidatorMessage");
        public static string TrustDistributionObjectValidatorMessage1 => GetString("TrustDistributionObjectValidatorMessage1");
        public static string UiTickerType => GetString("UiTickerType");
        public static string UiTickerTypeNew => GetString("UiTickerTypeNew");
        public static string UserDataFeedSettingsType => GetString("UserDataFeedSettingsType");
        public static string UserGeneralSettingsType => GetString("UserGeneralSettingsType");
        public static string UserNameIsNotUnique => GetString("UserNameIsNotUnique");
        public static string UserNewType => GetString("UserNewType");
        public static string UserPortfolioManagementSettingsType => GetString("UserPortfolioManagementSettingsType");
        public static string UserTickerDataSettingsType => GetString("UserTickerDataSettingsType");
        public static string UserType => GetString("UserType");
    }
}
