/*
 * Holds the developer-level tuning values as plain XML-serializable classes, each exposed to the
 * rest of the program through the read-only interface it implements. Every class sets its defaults
 * in a public parameterless constructor, which XmlSerializer needs. That constructor runs before
 * any element is read, so an element missing from a stored file keeps its default. Path values
 * keep environment-variable tokens such as %LOCALAPPDATA% unexpanded, and only the general
 * settings class has methods that expand them.
 */
namespace PortfolioManager.AppSetting
{
    #region Using Directives

    using System;
    using System.Xml.Serialization;

    #endregion

    #region Class DeveloperDataFeedSettings

    [Serializable]
    public sealed class DeveloperDataFeedSettings : IReadOnlyDeveloperDataFeedSettings
    {
        #region Constructors

        public DeveloperDataFeedSettings()
        {
            // Under these defaults the engine's save interval (30000) is 300 times the per-command
            // interval (100), and the engine command interval (6000) is 60 times it.
            DataFeedCommandExecutionInterval = 100;
            DataFeedEngineCommandExecutionInterval = 6000;
            DataFeedEngineSaveDataToDatabaseInterval = 30000;
        }

        #endregion

        #region Properties

        /// <summary>
        /// ElementName fixes the XML tag apart from the property name: renaming the property keeps
        /// stored files readable, while changing this string makes existing files fall back to the
        /// constructor default for this value.
        /// </summary>
        [XmlElement(ElementName = "DataFeedCommandExecutionInterval")]
        public int DataFeedCommandExecutionInterval { get; set; }

        [XmlElement(ElementName = "DataFeedEngineCommandExecutionInterval")]
        public int DataFeedEngineCommandExecutionInterval { get; set; }

        [XmlElement(ElementName = "DataFeedEngineSaveDataToDatabaseInterval")]
        public int DataFeedEngineSaveDataToDatabaseInterval { get; set; }

        #endregion
    }

    #endregion

    #region Class DeveloperFormulaSettings

    [Serializable]
    public sealed class DeveloperFormulaSettings : IReadOnlyDeveloperFormulaSettings
    {
        #region Constructors

        public DeveloperFormulaSettings()
        {
            // Nothing here checks the range of these limits, so a zero or negative value read from
            // XML is stored as given.
            MaxStatements = 5000;
            MaxRecursionDepth = 500;
        }

        #endregion

        #region Properties

        [XmlElement(ElementName = "MaxStatements")]
        public int MaxStatements { get; set; }

        [XmlElement(ElementName = "MaxRecursionDepth")]
        public int MaxRecursionDepth { get; set; }

        #endregion
    }

    #endregion

    #region Class DeveloperGeneralSettings

    [Serializable]
    public sealed class DeveloperGeneralSettings : IReadOnlyDeveloperGeneralSettings
    {
        #region Constructors

        public DeveloperGeneralSettings()
        {
            // The two path defaults use different roots: the database is under the per-user
            // %LOCALAPPDATA% and the license is under the machine-wide %PROGRAMDATA%.
            MaximumDatabaseRollingBackups = 10;
            AlertScanTaskDelayInSeconds = 10;
            MaxLogEntries = 300;
            RawDatabaseFilePath = @"%LOCALAPPDATA%\Portfolio Manager\Core.db";
            RawLicenseFilePath = @"%PROGRAMDATA%\Portfolio Manager\License.xml";
        }

        #endregion

        #region Methods

        /// <summary>
        /// ExpandEnvironmentVariables replaces each %NAME% with that variable's value and leaves
        /// unknown names untouched. For example, with PROGRAMDATA set to C:\ProgramData, the
        /// default becomes C:\ProgramData\Portfolio Manager\License.xml. A null raw path makes it
        /// throw ArgumentNullException.
        /// </summary>
        public string GetExpandedRawLicenseFilePath() => Environment.ExpandEnvironmentVariables(RawLicenseFilePath);

        /// <summary>
        /// Expansion happens on every call rather than being cached, so a changed
        /// RawDatabaseFilePath takes effect at the next call.
        /// </summary>
        public string GetExpandedRawDatabaseFilePath() => Environment.ExpandEnvironmentVariables(RawDatabaseFilePath);

        #endregion

        #region Properties

        [XmlElement(ElementName = "MaximumDatabaseRollingBackups")]
        public int MaximumDatabaseRollingBackups { get; set; }

        [XmlElement(ElementName = "AlertScanTaskDelayInSeconds")]
        public int AlertScanTaskDelayInSeconds { get; set; }

        [XmlElement(ElementName = "MaxLogEntries")]
        public int MaxLogEntries { get; set; }

        [XmlElement(ElementName = "RawDatabaseFilePath")]
        public string RawDatabaseFilePath { get; set; }

        [XmlElement(ElementName = "RawLicenseFilePath")]
        public string RawLicenseFilePath { get; set; }

        #endregion
    }

    #endregion

    #region Class DeveloperMessageManagerSettings

    [Serializable]
    public sealed class DeveloperMessageManagerSettings : IReadOnlyDeveloperMessageManagerSettings
    {
        #region Constructors

        public DeveloperMessageManagerSettings()
        {
            // Under these defaults the subscriber collection interval (300000) is 30000 times the
            // distribution interval (10), and the overload threshold is a count of 1000.
            MessageDistributionInterval = 10;
            MessageSubscriberGarbageCollectionInterval = 300000;
            MessageOverloadCount = 1000;
        }

        #endregion

        #region Properties

        [XmlElement(ElementName = "MessageDistributionInterval")]
        public int MessageDistributionInterval { get; set; }

        [XmlElement(ElementName = "MessageSubscriberGarbageCollectionInterval")]
        public int MessageSubscriberGarbageCollectionInterval { get; set; }

        [XmlElement(ElementName = "MessageOverloadCount")]
        public int MessageOverloadCount { get; set; }

        #endregion
    }

    #endregion

    #region Class DeveloperTickerDataSettings

    [Serializable]
    public sealed class DeveloperTickerDataSettings : IReadOnlyDeveloperTickerDataSettings
    {
        #region Constructors

        public DeveloperTickerDataSettings()
        {
            // All three defaults share the %LOCALAPPDATA%\Portfolio Manager root with the database
            // default and differ only in the last segment. This class has no expanding accessor,
            // so callers receive the tokens raw.
            EndOfDayTickerDataSubdirectory = @"%LOCALAPPDATA%\Portfolio Manager\EndOfDay";
            RealtimeTickerDataSubdirectory = @"%LOCALAPPDATA%\Portfolio Manager\Realtime";
            TickTickerDataSubdirectory = @"%LOCALAPPDATA%\Portfolio Manager\Tick";
        }

        #endregion

        #region Properties

        [XmlElement(ElementName = "EndOfDayTickerDataSubdirectory")]
        public string EndOfDayTickerDataSubdirectory { get; set; }

        [XmlElement(ElementName = "RealtimeTickerDataSubdirectory")]
        public string RealtimeTickerDataSubdirectory { get; set; }

        [XmlElement(ElementName = "TickTickerDataSubdirectory")]
        public string TickTickerDataSubdirectory { get; set; }

        #endregion
    }

    #endregion
}
