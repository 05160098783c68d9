using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.ObjectSetting;

/// <summary>
/// Keeps the values of a plugin's simple settings in the database under the plugin's key: one
/// ObjectSettingObject per key, holding one saved value per setting (by property name) of the kind
/// the setting edits. Changes stay in the provider's unit of work until it is committed, unless the
/// writer was made to commit them itself.
/// </summary>
public sealed class PluginSettingsWriter
{
    private readonly IUnitOfWorkProvider provider;
    private readonly string objectId;
    private readonly bool commitChanges;

    public PluginSettingsWriter(IUnitOfWorkProvider provider, ChartEngine key, bool commitChanges)
    {
        this.provider = provider;
        // The data feed label and the CSV source plugin key are the two kinds of key the settings
        // are stored under.
        CsvSourcePluginKey pluginKey = key as CsvSourcePluginKey;
        objectId = pluginKey != null ? pluginKey.Key() : ((FeedLabel)key).GetFeedLabel();
        this.commitChanges = commitChanges;
    }

    public IUnitOfWorkProvider GetUnitOfWorkProvider()
    {
        return provider;
    }

    public UnitOfWork GetUnitOfWork()
    {
        return provider.GetUnitOfWork();
    }

    /// <summary>
    /// Stored values are read into the settings; settings with no stored value yet get one.
    /// </summary>
    public void WriteSettings(IEnumerable<ISettingEditable2> settings)
    {
        ReadSettings(settings);
        AssignSettings(settings);
    }

    /// <summary>
    /// Settings with a stored value take it; the others keep theirs.
    /// </summary>
    public void ReadSettings(IEnumerable<ISettingEditable2> settings)
    {
        ObjectSettingObject stored = FindObjectSetting();
        if (stored == null)
        {
            return;
        }
        foreach (ISettingEditable2 setting in settings)
        {
            SavedSettingValueBaseObject value = stored.SavedSettingValueBaseObjects.FirstOrDefault(a => a.SettingPropertyName == setting.SettingPropertyName);
            if (value != null)
            {
                ReadValue(setting, value);
            }
        }
    }

    /// <summary>
    /// Stores the current value of every setting, creating the entries that are missing.
    /// </summary>
    public void AssignSettings(IEnumerable<ISettingEditable2> settings)
    {
        UnitOfWork unitOfWork = GetUnitOfWork();
        ObjectSettingObject stored = FindObjectSetting();
        if (stored == null)
        {
            stored = new ObjectSettingObject(unitOfWork);
            stored.ObjectID = objectId;
        }
        foreach (ISettingEditable2 setting in settings)
        {
            SavedSettingValueBaseObject value = stored.SavedSettingValueBaseObjects.FirstOrDefault(a => a.SettingPropertyName == setting.SettingPropertyName);
            if (value == null)
            {
                value = CreateValue(unitOfWork, setting);
                value.SettingPropertyName = setting.SettingPropertyName;
                stored.SavedSettingValueBaseObjects.Add(value);
            }
            WriteValue(setting, value);
        }
        CommitIfAsked();
    }

    /// <summary>
    /// Removes the stored settings of the key with all their values.
    /// </summary>
    public void Delete()
    {
        ObjectSettingObject stored = FindObjectSetting();
        if (stored != null)
        {
            GetUnitOfWork().Delete(stored);
            CommitIfAsked();
        }
    }

    /// <summary>
    /// Commits the unit of work on a worker thread.
    /// </summary>
    public Task SaveAsync()
    {
        UnitOfWork unitOfWork = GetUnitOfWork();
        return Task.Run(() => unitOfWork.CommitChanges());
    }

    private void CommitIfAsked()
    {
        if (commitChanges)
        {
            GetUnitOfWork().CommitChanges();
        }
    }

    private ObjectSettingObject FindObjectSetting()
    {
        return new XPQuery<ObjectSettingObject>(GetUnitOfWork()).FirstOrDefault(a => a.ObjectID == objectId);
    }

    /// <summary>
    /// The saved value of the kind the setting edits: enums and selections by their text, paths and
    /// texts as strings, numbers, dates and flags as themselves.
    /// </summary>
    private static SavedSettingValueBaseObject CreateValue(UnitOfWork unitOfWork, ISettingEditable2 setting)
    {
        Type editor = setting.GetType().IsGenericType ? setting.GetType().GetGenericTypeDefinition() : setting.GetType();
        if (editor == typeof(EnumSettingProperty<,>))
        {
            return new EnumSavedSettingValueObject(unitOfWork);
        }
        if (setting is ISettingStringEditable)
        {
            return new SelectItemSavedSettingValueObject(unitOfWork);
        }
        if (editor == typeof(DirectoryPathValidator<>))
        {
            return new DirectoryPathSavedSettingValueObject(unitOfWork);
        }
        if (setting is IStringSetting2)
        {
            return new FilePathSavedSettingValueObject(unitOfWork);
        }
        if (setting is ISettingText)
        {
            return new StringSavedSettingValueObject(unitOfWork);
        }
        if (setting is ISettingDouble)
        {
            return new DoubleSavedSettingValueObject(unitOfWork);
        }
        if (setting is IFloatSetting)
        {
            return new FloatSavedSettingValueObject(unitOfWork);
        }
        if (setting is ISettingDateTime)
        {
            return new DateTimeSavedSettingValueObject(unitOfWork);
        }
        if (setting.SettingPropertyValueAsObject is bool)
        {
            return new BoolSavedSettingValueObject(unitOfWork);
        }
        if (setting.SettingPropertyValueAsObject is int)
        {
            return new IntegerSavedSettingValueObject(unitOfWork);
        }
        throw new NotSupportedException(setting.GetType().FullName);
    }

    private static void WriteValue(ISettingEditable2 setting, SavedSettingValueBaseObject value)
    {
        if (value is EnumSavedSettingValueObject enumValue)
        {
            enumValue.Value = ((ISettingStringEditable)setting).SettingPropertyValueAsString;
        }
        else if (value is SelectItemSavedSettingValueObject selectItemValue)
        {
            selectItemValue.Value = ((ISettingStringEditable)setting).SettingPropertyValueAsString;
        }
        else if (value is DirectoryPathSavedSettingValueObject directoryValue)
        {
            directoryValue.Value = (string)setting.SettingPropertyValueAsObject;
        }
        else if (value is FilePathSavedSettingValueObject fileValue)
        {
            fileValue.Value = (string)setting.SettingPropertyValueAsObject;
        }
        else if (value is StringSavedSettingValueObject stringValue)
        {
            stringValue.Value = (string)setting.SettingPropertyValueAsObject;
        }
        else if (value is DoubleSavedSettingValueObject doubleValue)
        {
            doubleValue.Value = (double)setting.SettingPropertyValueAsObject;
        }
        else if (value is FloatSavedSettingValueObject floatValue)
        {
            floatValue.Value = (float)setting.SettingPropertyValueAsObject;
        }
        else if (value is DateTimeSavedSettingValueObject dateTimeValue)
        {
            dateTimeValue.Value = (DateTime)setting.SettingPropertyValueAsObject;
        }
        else if (value is BoolSavedSettingValueObject boolValue)
        {
            boolValue.Value = (bool)setting.SettingPropertyValueAsObject;
        }
        else if (value is IntegerSavedSettingValueObject integerValue)
        {
            integerValue.Value = (int)setting.SettingPropertyValueAsObject;
        }
    }

    private static void ReadValue(ISettingEditable2 setting, SavedSettingValueBaseObject value)
    {
        if (value is EnumSavedSettingValueObject enumValue)
        {
            ((ISettingStringEditable)setting).SettingPropertyValueAsString = enumValue.Value;
        }
        else if (value is SelectItemSavedSettingValueObject selectItemValue)
        {
            ((ISettingStringEditable)setting).SettingPropertyValueAsString = selectItemValue.Value;
        }
        else if (value is DirectoryPathSavedSettingValueObject directoryValue)
        {
            SetValue(setting, directoryValue.Value);
        }
        else if (value is FilePathSavedSettingValueObject fileValue)
        {
            SetValue(setting, fileValue.Value);
        }
        else if (value is StringSavedSettingValueObject stringValue)
        {
            SetValue(setting, stringValue.Value);
        }
        else if (value is DoubleSavedSettingValueObject doubleValue)
        {
            SetValue(setting, doubleValue.Value);
        }
        else if (value is FloatSavedSettingValueObject floatValue)
        {
            SetValue(setting, floatValue.Value);
        }
        else if (value is DateTimeSavedSettingValueObject dateTimeValue)
        {
            SetValue(setting, dateTimeValue.Value);
        }
        else if (value is BoolSavedSettingValueObject boolValue)
        {
            SetValue(setting, boolValue.Value);
        }
        else if (value is IntegerSavedSettingValueObject integerValue)
        {
            SetValue(setting, integerValue.Value);
        }
    }

    /// <summary>
    /// Every setting editor keeps its value in SettingPropertyValue, typed by the kind it edits.
    /// </summary>
    private static void SetValue(ISettingEditable2 setting, object value)
    {
        setting.GetType().GetProperty("SettingPropertyValue").SetValue(setting, value, null);
    }
}
