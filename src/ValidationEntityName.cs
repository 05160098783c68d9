using System.Globalization;
using System.Resources;

/// <summary>
/// Field labels of the validators. Strongly-typed resource class (generated from a .resx in the
/// original project). Its resource file is not in the first commit, so every lookup throws
/// MissingManifestResourceException.
/// </summary>
public static class ValidationEntityName
{
    private static ResourceManager resourceManager;

    private static ResourceManager GetResourceManager()
    {
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager("ValidationEntityName", typeof(ValidationEntityName).Assembly);
        }

        return resourceManager;
    }

    private static string GetString(string name)
    {
        return GetResourceManager().GetString(name, CultureInfo.CurrentUICulture);
    }

    public static string Currency => GetString("Currency");
    public static string Description => GetString("Description");
    public static string Name => GetString("Name");
    public static string Account => GetString("Account");
    public static string Ticker => GetString("Ticker");
    public static string TickSize => GetString("TickSize");
    public static string TickValue => GetString("TickValue");
}
