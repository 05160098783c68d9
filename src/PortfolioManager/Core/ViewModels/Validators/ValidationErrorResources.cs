using System.Globalization;
using System.Resources;

namespace PortfolioManager.Core.ViewModels.Validators
{
    /// <summary>
    /// Field labels of the ticker validators.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static partial class ValidationErrorResources
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Core.ViewModels.Validators.ValidationErrorResources", typeof(ValidationErrorResources).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string CurrencyText => GetString("CurrencyText");
        public static string DescriptionText => GetString("DescriptionText");
        public static string MarketText => GetString("MarketText");
        public static string SymbolText => GetString("SymbolText");
    }
}
