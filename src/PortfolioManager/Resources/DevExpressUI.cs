using System.Globalization;
using System.Resources;

namespace PortfolioManager.Resources
{
    /// <summary>
    /// Messages of the import, quote, watch list and trade expense/note validators.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static partial class DevExpressUI
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Resources.DevExpressUI", typeof(DevExpressUI).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string ImportTransactionRequiredFieldTypeMissing => GetString("ImportTransactionRequiredFieldTypeMissing");
        public static string ImportTransactionValidationError => GetString("ImportTransactionValidationError");
        public static string NoWatchListName => GetString("NoWatchListName");
        public static string QuoteNotValid => GetString("QuoteNotValid");
        public static string QuoteValidationError => GetString("QuoteValidationError");
        public static string TradeExpenseDateTimeInvalid => GetString("TradeExpenseDateTimeInvalid");
        public static string TradeExpenseError => GetString("TradeExpenseError");
        public static string TradingNoteDateTimeInvalid => GetString("TradingNoteDateTimeInvalid");
        public static string TradingNoteError => GetString("TradingNoteError");
        public static string WatchListError => GetString("WatchListError");
        public static string WatchListNameExistsAlready => GetString("WatchListNameExistsAlready");
    }
}
