using System.Globalization;
using System.Resources;

/// <summary>
/// Window titles. Strongly-typed resource class (generated from a .resx in the original project).
/// Its resource file is not in the first commit, so every lookup throws
/// MissingManifestResourceException.
/// </summary>
public static class LocalizationStrings
{
    private static ResourceManager resourceManager;

    private static ResourceManager GetResourceManager()
    {
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager("LocalizationStrings", typeof(LocalizationStrings).Assembly);
        }

        return resourceManager;
    }

    private static string GetString(string name)
    {
        return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
    }

    public static string TransactionWindow => GetString("TransactionWindow");
}
