using PortfolioManager.ImportTransaction.Core.Plugin;

/// <summary>
/// The key of a <see cref="CsvSourcePluginInfo"/>
/// </summary>
public sealed class CsvSourcePluginKey : ChartEngine
{
    private readonly string m_Key;

    /// <summary>
    /// Initializes
    /// </summary>
    public CsvSourcePluginKey(CsvSourcePluginInfo Info)
    {
        // The key changes with Info.ID, so plugins with the same ID share a key.
        m_Key = string.Format(StringResolver.GetString(-997494227), Info.ID);
    }

    /// <summary>
    /// The key
    /// </summary>
    public string Key()
    {
        return m_Key;
    }
}
