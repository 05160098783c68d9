using System.Globalization;
using System.Resources;

namespace PortfolioManager.Resources
{
    /// <summary>
    /// Labels and messages of the validators.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static partial class Tokens
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Resources.Tokens", typeof(Tokens).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string ACCOUNT => GetString("ACCOUNT");
        public static string ALERT => GetString("ALERT");
        public static string BROKERAGE_FEE => GetString("BROKERAGE_FEE");
        public static string COLUMN => GetString("COLUMN");
        public static string CURRENCIES => GetString("CURRENCIES");
        public static string E3879 => GetString("E3879");
        public static string E3880 => GetString("E3880");
        public static string E3881 => GetString("E3881");
        public static string E3887 => GetString("E3887");
        public static string E3970 => GetString("E3970");
        public static string E3971 => GetString("E3971");
        public static string E3972 => GetString("E3972");
        public static string E3974 => GetString("E3974");
        public static string E3976 => GetString("E3976");
        public static string E3977 => GetString("E3977");
        public static string E3982 => GetString("E3982");
        public static string E3983 => GetString("E3983");
        public static string E3987 => GetString("E3987");
        public static string E3988 => GetString("E3988");
        public static string E3993 => GetString("E3993");
        public static string E3994 => GetString("E3994");
        public static string E3995 => GetString("E3995");
        public static string E3996 => GetString("E3996");
        public static string E3997 => GetString("E3997");
        public static string E3999 => GetString("E3999");
        public static string FORMULA => GetString("FORMULA");
        public static string GRID => GetString("GRID");
        public static string INCLUDE => GetString("INCLUDE");
        public static string QUANTITY => GetString("QUANTITY");
        public static string TICKER_0_HAS_AN_INVALID_SYMBOL => GetString("TICKER_0_HAS_AN_INVALID_SYMBOL");
        public static string TICKER_SYMBOL_IS_REQUIRED => GetString("TICKER_SYMBOL_IS_REQUIRED");
    }
}
