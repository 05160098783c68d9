using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

/// <summary>
/// Basic functions for CultureInfo.
/// </summary>
public sealed class CultureHelper
{
    /// <summary>
    /// Gets info for culture by name, or the invariant culture if the name is unknown.
    /// </summary>
    /// <param name="cultureInfoName">The name of the culture</param>
    public static CultureInfo GetCultureOrInvariant(String cultureInfoName)
    {
        // Unknown names fall back to the invariant culture instead of throwing, so startup never
        // fails on a bad setting.
        try
        {
            return (CultureInfo.GetCultureInfo(cultureInfoName));
        }
        catch (CultureNotFoundException)
        {
            return (CultureInfo.InvariantCulture);
        }
    }
    /// <summary>
    /// Sets the default culture and UI culture for the threads of the application domain.
    /// </summary>
    /// <param name="cultureName">Name of the culture.</param>
    public static void SetDefaultCulture(String cultureName)
    {
        var culture = GetCultureOrInvariant(cultureName);
        // Only threads that have not set their own culture take these defaults.
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
}
