using System.Globalization;
using System.Resources;

namespace PortfolioManager.Resources
{
    /// <summary>
    /// Display names of the model objects' properties used in validation messages.
    /// Strongly-typed resource class (generated from a .resx in the original project). Its resource file is
    /// not in the first commit, so every lookup throws MissingManifestResourceException.
    /// </summary>
    public static class BusinessObjectResources
    {
        private static ResourceManager resourceManager;

        private static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Resources.BusinessObjectResources", typeof(BusinessObjectResources).Assembly);
            }

            return resourceManager;
        }

        private static string GetString(string name)
        {
            return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string BrokerageFormulaObject => GetString("BrokerageFormulaObject");
        public static string Quantity => GetString("Quantity");
        public static string TransactionDateTimeProperty => GetString("TransactionDateTimeProperty");
    }
}
