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
        internal static string CustomGrid => GetResourceManager().GetString("CustomGrid");
        internal static string Json => GetResourceManager().GetString("Json");
    }
}
