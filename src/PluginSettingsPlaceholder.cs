using PortfolioManager.DataFeed.Core.Plugin.Setting;

/// <summary>
/// The custom settings a data feed holds until a plugin with its own settings sets real ones:
/// no text and no editor, and editing keeps nothing.
/// </summary>
public sealed class PluginSettingsPlaceholder : ICustomPluginSettings
{
    public string DefaultSettings => string.Empty;

    public string Settings { get; set; } = string.Empty;

    public void ShowDialog()
    {
    }

    public void BeginEdit()
    {
    }

    public void EndEdit()
    {
    }

    public void CancelEdit()
    {
    }
}
