namespace PortfolioManager
{
    /// <summary>
    /// Strongly typed access to the program's "PortfolioManager.Strings" resource table. The table
    /// is not in the first commit, so reading a string throws MissingManifestResourceException.
    /// </summary>
    internal static class Strings
    {
        private static global::System.Resources.ResourceManager resourceManager;

        private static global::System.Resources.ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new global::System.Resources.ResourceManager("PortfolioManager.Strings", typeof(Strings).Assembly);
            }
            return resourceManager;
        }

        internal static string BankTransferSubExpenseNameFormat => GetResourceManager().GetString("BankTransferSubExpenseNameFormat");

        internal static string TickerQuoteMinMatchingEvaluateDescription => GetResourceManager().GetString("TickerQuoteMinMatchingEvaluateDescription");

        internal static string TickerQuoteMinMatchingEvaluateParameter_Ticker => GetResourceManager().GetString("TickerQuoteMinMatchingEvaluateParameter_Ticker");

        internal static string TickerQuoteMinMatchingEvaluateParameter_QuoteType => GetResourceManager().GetString("TickerQuoteMinMatchingEvaluateParameter_QuoteType");

        internal static string TickerQuoteMinMatchingEvaluateNotExist => GetResourceManager().GetString("TickerQuoteMinMatchingEvaluateNotExist");

        internal static string IncludeCommandName => GetResourceManager().GetString("IncludeCommandName");

        internal static string IncludeCommandDescription => GetResourceManager().GetString("IncludeCommandDescription");

        internal static string IncludeParameterName => GetResourceManager().GetString("IncludeParameterName");

        internal static string BusinessModelState => GetResourceManager().GetString("BusinessModelState");

        internal static string ParameterIsNull => GetResourceManager().GetString("ParameterIsNull");

        internal static string TickerID => GetResourceManager().GetString("TickerID");

        internal static string MempTypeNotImplemented => GetResourceManager().GetString("MempTypeNotImplemented");

        internal static string CustomGrid => GetResourceManager().GetString("CustomGrid");

        internal static string Json => GetResourceManager().GetString("Json");
    }
}
