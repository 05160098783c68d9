/*
 * Keeps one process-wide set of developer and user settings objects, each stored as its own XML
 * file in a settings directory. The static constructor creates the single instance, whose
 * constructor builds every file path, loads each file or creates and writes a default, and then
 * writes all of them back. Callers read settings through read-only interface properties. User
 * settings can also be replaced through setters, but a replacement reaches disk only when
 * SaveSettings runs. LoadSettings and SaveSettings walk the same eleven path/field pairs, so a new
 * setting needs a path, a field, a load line, a save line and a property.
 */
using System;
using System.IO;
using PortfolioManager.AppSetting;

public sealed class AppSettingsStore
{
    private readonly string developerFormulaSettingPath;
    private readonly string developerGeneralSettingPath;
    private readonly string developerTickerDataSettingPath;
    private readonly string developerDataFeedSettingPath;
    private readonly string developerMessageManagerSettingPath;
    private readonly string userDataFeedSettingPath;
    private readonly string userGeneralSettingPath;
    private readonly string userTickerDataSettingPath;
    private readonly string userPortfolioManagementSettingPath;
    private readonly string userEvaluationSettingPath;
    private readonly string userLicenseSettingPath;
    private readonly string settingsDirectory;
    /// <summary>
    /// Created once by the static constructor, so the files are read the first time any static
    /// member of the class is touched, and an exception while loading surfaces as a
    /// TypeInitializationException.
    /// </summary>
    private static readonly AppSettingsStore instance;
    /// <summary>
    /// Volatile so a reference swapped by LoadSettings or a setter is seen by other threads without
    /// locking; each field is replaced separately, so a reader during LoadSettings can see a mix of
    /// new and old objects.
    /// </summary>
    private volatile IReadOnlyDeveloperFormulaSettings developerFormulaSettings;
    private volatile IReadOnlyDeveloperGeneralSettings developerGeneralSettings;
    private volatile IReadOnlyDeveloperTickerDataSettings developerTickerDataSettings;
    private volatile IReadOnlyDeveloperDataFeedSettings developerDataFeedSettings;
    private volatile IReadOnlyDeveloperMessageManagerSettings developerMessageManagerSettings;
    private volatile IReadOnlyUserDataFeedSettings userDataFeedSettings;
    private volatile IReadOnlyUserGeneralSettings userGeneralSettings;
    private volatile IReadOnlyUserTickerDataSettings userTickerDataSettings;
    private volatile IReadOnlyUserPortfolioManagementSettings userPortfolioManagementSettings;
    private volatile IReadOnlyUserEvaluationSettings userEvaluationSettings;
    private volatile IReadOnlyUserLicenseSettings userLicenseSettings;

    static AppSettingsStore()
    {
        instance = new AppSettingsStore();
    }

    private AppSettingsStore()
    {
        // The directory is built from three resolved segments, and the next line expands any %VAR%
        // environment references before any file path is derived from it.
        string settingsDirectory = Path.Combine(StringResolver.GetString(-997523140), StringResolver.GetString(-997523156), StringResolver.GetString(-997521804));
        settingsDirectory = Environment.ExpandEnvironmentVariables(settingsDirectory);
        this.settingsDirectory = settingsDirectory;
        this.developerFormulaSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521819));
        this.developerGeneralSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521850));
        this.developerTickerDataSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521893));
        this.developerDataFeedSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521679));
        this.developerMessageManagerSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521707));
        this.userDataFeedSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521745));
        this.userGeneralSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521780));
        this.userTickerDataSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521558));
        this.userPortfolioManagementSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521587));
        this.userEvaluationSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521625));
        this.userLicenseSettingPath = Path.Combine(settingsDirectory, StringResolver.GetString(-997521658));
        PathValidator.EnsurePath(this.userTickerDataSettingPath);
        // Load comes before save: loading fills every field from its file or a default, and
        // SaveSettings then writes each field back, so after construction every settings file
        // exists and matches its in-memory object.
        this.LoadSettings();
        this.SaveSettings();
    }

    public static AppSettingsStore Instance
    {
        get { return instance; }
    }

    public string SettingsDirectory
    {
        get { return this.settingsDirectory; }
    }

    /// <summary>
    /// Replaces every field with a freshly loaded or default object, so a value set through a
    /// user-settings setter and not yet saved is discarded.
    /// </summary>
    public void LoadSettings()
    {
        this.developerFormulaSettings = LoadOrCreate(() => new DeveloperFormulaSettings(), this.developerFormulaSettingPath);
        this.developerGeneralSettings = LoadOrCreate(() => new DeveloperGeneralSettings(), this.developerGeneralSettingPath);
        this.developerTickerDataSettings = LoadOrCreate(() => new DeveloperTickerDataSettings(), this.developerTickerDataSettingPath);
        this.developerDataFeedSettings = LoadOrCreate(() => new DeveloperDataFeedSettings(), this.developerDataFeedSettingPath);
        this.developerMessageManagerSettings = LoadOrCreate(() => new DeveloperMessageManagerSettings(), this.developerMessageManagerSettingPath);
        this.userDataFeedSettings = LoadOrCreate(() => new UserDataFeedSettings(), this.userDataFeedSettingPath);
        this.userGeneralSettings = LoadOrCreate(() => new UserGeneralSettings(), this.userGeneralSettingPath);
        this.userTickerDataSettings = LoadOrCreate(() => new UserTickerDataSettings(), this.userTickerDataSettingPath);
        this.userPortfolioManagementSettings = LoadOrCreate(() => new UserPortfolioManagementSettings(), this.userPortfolioManagementSettingPath);
        this.userEvaluationSettings = LoadOrCreate(() => new UserEvaluationSettings(), this.userEvaluationSettingPath);
        this.userLicenseSettings = LoadOrCreate(() => new UserLicenseSettings(), this.userLicenseSettingPath);
    }
    /// <summary>
    /// Writes every current object to its file, including the developer settings, which this class
    /// offers no setters for, so any edits made on disk since the last load are overwritten.
    /// </summary>
    public void SaveSettings()
    {
        XmlStorage.SaveXml(this.developerFormulaSettingPath, this.developerFormulaSettings);
        XmlStorage.SaveXml(this.developerGeneralSettingPath, this.developerGeneralSettings);
        XmlStorage.SaveXml(this.developerTickerDataSettingPath, this.developerTickerDataSettings);
        XmlStorage.SaveXml(this.developerDataFeedSettingPath, this.developerDataFeedSettings);
        XmlStorage.SaveXml(this.developerMessageManagerSettingPath, this.developerMessageManagerSettings);
        XmlStorage.SaveXml(this.userDataFeedSettingPath, this.userDataFeedSettings);
        XmlStorage.SaveXml(this.userGeneralSettingPath, this.userGeneralSettings);
        XmlStorage.SaveXml(this.userTickerDataSettingPath, this.userTickerDataSettings);
        XmlStorage.SaveXml(this.userPortfolioManagementSettingPath, this.userPortfolioManagementSettings);
        XmlStorage.SaveXml(this.userEvaluationSettingPath, this.userEvaluationSettings);
        XmlStorage.SaveXml(this.userLicenseSettingPath, this.userLicenseSettings);
    }
    /// <summary>
    /// Returns the deserialized file when it exists; otherwise it builds a default with the
    /// factory, writes it at once and returns it. For example, with no user license file present, a
    /// new UserLicenseSettings is saved at that path and returned. This method has no fallback when
    /// an existing file cannot be read, so any exception from LoadXml reaches the caller.
    /// </summary>
    private static T LoadOrCreate<T>(Func<T> createDefault, string path)
    {
        if (File.Exists(path))
        {
            return XmlStorage.LoadXml<T>(path);
        }
        T settings = createDefault();
        XmlStorage.SaveXml(path, settings);
        return settings;
    }
    /// <summary>
    /// Developer settings have getters only; they change only when LoadSettings rereads the files.
    /// </summary>
    public IReadOnlyDeveloperFormulaSettings DeveloperFormulaSettings
    {
        get { return this.developerFormulaSettings; }
    }
    public IReadOnlyDeveloperGeneralSettings DeveloperGeneralSettings
    {
        get { return this.developerGeneralSettings; }
    }
    public IReadOnlyDeveloperTickerDataSettings DeveloperTickerDataSettings
    {
        get { return this.developerTickerDataSettings; }
    }
    public IReadOnlyDeveloperDataFeedSettings DeveloperDataFeedSettings
    {
        get { return this.developerDataFeedSettings; }
    }
    public IReadOnlyDeveloperMessageManagerSettings DeveloperMessageManagerSettings
    {
        get { return this.developerMessageManagerSettings; }
    }
    /// <summary>
    /// Setters swap the object in memory only; call SaveSettings to persist it, because a later
    /// LoadSettings replaces it with the file's contents.
    /// </summary>
    public IReadOnlyUserDataFeedSettings UserDataFeedSettings
    {
        get { return this.userDataFeedSettings; }
        set { this.userDataFeedSettings = value; }
    }
    public IReadOnlyUserGeneralSettings UserGeneralSettings
    {
        get { return this.userGeneralSettings; }
        set { this.userGeneralSettings = value; }
    }
    public IReadOnlyUserTickerDataSettings UserTickerDataSettings
    {
        get { return this.userTickerDataSettings; }
        set { this.userTickerDataSettings = value; }
    }
    public IReadOnlyUserPortfolioManagementSettings UserPortfolioManagementSettings
    {
        get { return this.userPortfolioManagementSettings; }
        set { this.userPortfolioManagementSettings = value; }
    }
    public IReadOnlyUserEvaluationSettings UserEvaluationSettings
    {
        get { return this.userEvaluationSettings; }
        set { this.userEvaluationSettings = value; }
    }
    public IReadOnlyUserLicenseSettings UserLicenseSettings
    {
        get { return this.userLicenseSettings; }
        set { this.userLicenseSettings = value; }
    }
}
