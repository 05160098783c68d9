using System.IO;
using System.Linq;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// The steps the application runs at start-up, before its first window (MainApplication calls them
/// in this order: Initialize, UpdateDatasets, UpdateUserCurrencyCashSymbols,
/// InitializeDefaultSettings).
/// </summary>
public static class StartupTasks
{
    /// <summary>
    /// The settings load as the settings store is first built, here (it creates a missing file with
    /// its defaults). On the first run the database file does not exist yet: it is created here,
    /// with its schema, because the backup rotator built right after this step needs the file.
    /// </summary>
    public static void Initialize()
    {
        string databasePath = AppSettingsStore.Instance.DeveloperGeneralSettings.GetExpandedRawDatabaseFilePath();
        if (!File.Exists(databasePath))
        {
            PathValidator.EnsurePath(databasePath);
            DataLayerFactory.UpdateDatabaseSchema();
        }
    }

    /// <summary>
    /// Brings the database schema up to date, then makes the database the data layer of every unit
    /// of work the program creates without one.
    /// </summary>
    public static void UpdateDatasets()
    {
        DataLayerFactory.UpdateDatabaseSchema();
        XpoDefault.DataLayer = DataLayerFactory.CreateThreadSafeDataLayer();
    }

    /// <summary>
    /// Stores every currency code (the symbol cash in that currency is shown and looked up by) in
    /// upper case, the form CurrencySource gives a code when a currency is edited.
    /// </summary>
    public static void UpdateUserCurrencyCashSymbols()
    {
        using (var unitOfWork = new UnitOfWork())
        {
            foreach (CurrencyObject currency in new XPQuery<CurrencyObject>(unitOfWork).ToList())
            {
                if (currency.Code != null && currency.Code != currency.Code.ToUpperInvariant())
                {
                    currency.Code = currency.Code.ToUpperInvariant();
                }
            }
            unitOfWork.CommitChanges();
        }
    }

    /// <summary>
    /// Writes every settings file back, so a value missing from a file is stored with its default,
    /// as the store does when it is first built.
    /// </summary>
    public static void InitializeDefaultSettings()
    {
        AppSettingsStore.Instance.SaveSettings();
    }
}
