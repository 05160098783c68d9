/*
 * Holds a data feed plugin's settings as common settings plus either a simple settings registry or
 * a custom settings object, picked by the kind given at construction. Each edit call goes to the
 * common settings first and then to the part matching that kind.
 */
using System.ComponentModel;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DataFeed.Core.Plugin.Setting.Common;
using PortfolioManager.ObjectSetting;

public sealed class DataFeedSettings<TDataFeed> : IDataFeedSettings, IEditableObject where TDataFeed : DataFeedBase
{
    private readonly CommonSettings _commonSettings;

    private readonly CustomizationKind _pluginSettingsType;

    private readonly SettingsRegistry<TDataFeed> _simplePluginSettings;

    private ICustomPluginSettings _customPluginSettings;

    public DataFeedSettings(CustomizationKind pluginSettingsType)
    {
        _commonSettings = new CommonSettings();
        _pluginSettingsType = pluginSettingsType;
        _simplePluginSettings = new SettingsRegistry<TDataFeed>();
        // Until SetCustomSettings is called the custom part is a placeholder, so Custom edit calls
        // reach that placeholder.
        SetCustomSettings(new PluginSettingsPlaceholder());
    }

    public CommonSettings CommonSettings => _commonSettings;

    public CustomizationKind PluginSettingsType => _pluginSettingsType;

    /// <summary>
    /// The interface sees the same registry as GetSimpleSettings, whatever the kind.
    /// </summary>
    IObjectSettings IDataFeedSettings.SimplePluginSettings => _simplePluginSettings;

    public SettingsRegistry<TDataFeed> GetSimpleSettings()
    {
        return _simplePluginSettings;
    }

    public ICustomPluginSettings CustomPluginSettings => _customPluginSettings;

    public void SetCustomSettings(ICustomPluginSettings value)
    {
        _customPluginSettings = value;
    }

    /// <summary>
    /// The cast runs first, so a plugin that is not a TDataFeed throws InvalidCastException before
    /// anything is restored.
    /// </summary>
    public void RestoreSettings(DataFeedBase plugin)
    {
        _simplePluginSettings.RestoreSettings((TDataFeed)plugin);
        CommonSettings.RestoreSettings(plugin);
    }

    public void BeginEdit()
    {
        CommonSettings.BeginEdit();
        if (PluginSettingsType == CustomizationKind.Simple)
        {
            GetSimpleSettings().BeginEdit();
        }
        else
        {
            if (PluginSettingsType == CustomizationKind.Custom)
            {
                CustomPluginSettings.BeginEdit();
                return;
            }
            // Reached for any kind other than Simple or Custom; CommonSettings.BeginEdit has
            // already run and is not undone, and EndEdit and CancelEdit behave the same way.
            throw new InvalidEnumException(PluginSettingsType, nameof(PluginSettingsType));
        }
    }

    public void EndEdit()
    {
        CommonSettings.EndEdit();
        if (PluginSettingsType == CustomizationKind.Simple)
        {
            GetSimpleSettings().EndEdit();
        }
        else
        {
            if (PluginSettingsType == CustomizationKind.Custom)
            {
                CustomPluginSettings.EndEdit();
                return;
            }
            throw new InvalidEnumException(PluginSettingsType, nameof(PluginSettingsType));
        }
    }

    public void CancelEdit()
    {
        CommonSettings.CancelEdit();
        if (PluginSettingsType == CustomizationKind.Simple)
        {
            GetSimpleSettings().CancelEdit();
        }
        else
        {
            if (PluginSettingsType == CustomizationKind.Custom)
            {
                CustomPluginSettings.CancelEdit();
                return;
            }
            throw new InvalidEnumException(PluginSettingsType, nameof(PluginSettingsType));
        }
    }
}
