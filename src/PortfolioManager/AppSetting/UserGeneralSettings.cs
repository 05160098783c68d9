/*
 * Holds a user's general settings (startup options, database backup location, quote type, chart
 * engine and display precisions) as properties over private fields, each mapped to an XML element.
 * The constructor gives every field a default. Every setter goes through the base class's
 * SetProperty. The format-string properties are rebuilt from the current precision on each read.
 * Copy makes a second instance through the shared AutoMapper mapper, and
 * GetExpandedDatabaseBackupDirectoryPath turns the stored raw path into one with environment
 * variables resolved.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Xml.Serialization;
using AutoMapper;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.Chart.Line;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.AppSetting
{
    /// <summary>
    /// The class implements IReadOnlyUserGeneralSettings, so consumers typed against that interface
    /// see the values but cannot call the setters through it.
    /// </summary>
    [Serializable]
    public class UserGeneralSettings
        : SimpleBindableObject, IReadOnlyUserGeneralSettings
    {
        #region ========== Fields ==========
        private bool _openDefaultUserOnStartup;
        private bool _showSuggestionsOnStartup;
        private bool _automaticallyCloseSelectInstrumentTypeWindow;
        private bool _backupDatabaseOnStartup;
        private string _rawDatabaseBackupDirectoryPath;
        private TickerQuotesType _defaultTickerQuotesType;
        private LineChartEngineType _lineChartEngineType;

        private int _decimalValueDisplayPrecision;
        private int _percentValueDisplayPrecision;
        private int _statisticValueDisplayPrecision;
        private int _tradeQuantityValueDisplayPrecision;
        private int _incomeQuantityValueDisplayPrecision;
        #endregion

        #region ========== Constructor ==========
        /// <summary>
        /// XmlSerializer runs this parameterless constructor before reading elements, so any
        /// element missing from a stored file keeps the default set here.
        /// </summary>
        public UserGeneralSettings()
        {
            _openDefaultUserOnStartup = false;
            _showSuggestionsOnStartup = true;
            _automaticallyCloseSelectInstrumentTypeWindow = true;
            _backupDatabaseOnStartup = true;
            // The default backup path is joined from three resolved segments. It is stored
            // unexpanded, and any environment-variable references are resolved later by
            // GetExpandedDatabaseBackupDirectoryPath.
            _rawDatabaseBackupDirectoryPath = Path.Combine(StringResolver.GetString(-997523140), StringResolver.GetString(-997523156), StringResolver.GetString(-997521436));
            _defaultTickerQuotesType = TickerQuotesType.EndOfDay;
            _lineChartEngineType = LineChartEngineType.SciCharts;
            // Decimal, percent and statistic values default to two places, while trade and income
            // quantities default to zero places.
            _decimalValueDisplayPrecision = 2;
            _percentValueDisplayPrecision = 2;
            _statisticValueDisplayPrecision = 2;
            _tradeQuantityValueDisplayPrecision = 0;
            _incomeQuantityValueDisplayPrecision = 0;
        }
        #endregion

        #region ========== Function ==========
        /// <summary>
        /// The copy's contents depend on how MapperProvider configures the UserGeneralSettings to
        /// UserGeneralSettings map. Changing that configuration changes which members are carried
        /// over.
        /// </summary>
        public UserGeneralSettings Copy()
        {
            IMapper mapper = MapperProvider.GetMapper();
            // Map with source and destination of the same type builds a new destination object, so
            // the caller gets a separate instance and not this one.
            UserGeneralSettings result = mapper.Map<UserGeneralSettings, UserGeneralSettings>(this);
            return (result);
        }
        #endregion

        #region ========== Property ==========
        // General Setting.
        [XmlElement(ElementName = "OpenDefaultUserOnStartup")]
        public bool OpenDefaultUserOnStartup
        {
            get { return (_openDefaultUserOnStartup); }
            // Every setter follows this pattern: the field by ref, the new value, a lambda naming
            // the property, and an anonymous object. C# evaluates arguments before the call, so
            // the anonymous object holds the value from before the assignment.
            set { SetProperty(ref _openDefaultUserOnStartup, value, () => GetPropertyName(() => OpenDefaultUserOnStartup), new { OpenDefaultUserOnStartup }); }
        }

        [XmlElement(ElementName = "ShowSuggestionsOnStartup")]
        public bool ShowSuggestionsOnStartup
        {
            get { return (_showSuggestionsOnStartup); }
            set { SetProperty(ref _showSuggestionsOnStartup, value, () => GetPropertyName(() => ShowSuggestionsOnStartup), new { ShowSuggestionsOnStartup }); }
        }

        [XmlElement(ElementName = "AutomaticallyCloseSelectInstrumentTypeWindow")]
        public bool AutomaticallyCloseSelectInstrumentTypeWindow
        {
            get { return (_automaticallyCloseSelectInstrumentTypeWindow); }
            set { SetProperty(ref _automaticallyCloseSelectInstrumentTypeWindow, value, () => GetPropertyName(() => AutomaticallyCloseSelectInstrumentTypeWindow), new { AutomaticallyCloseSelectInstrumentTypeWindow }); }
        }

        [XmlElement(ElementName = "BackupDatabaseOnStartup")]
        public bool BackupDatabaseOnStartup
        {
            get { return (_backupDatabaseOnStartup); }
            set { SetProperty(ref _backupDatabaseOnStartup, value, () => GetPropertyName(() => BackupDatabaseOnStartup), new { BackupDatabaseOnStartup }); }
        }

        [XmlElement(ElementName = "RawDatabaseBackupDirectoryPath")]
        public string RawDatabaseBackupDirectoryPath
        {
            get { return (_rawDatabaseBackupDirectoryPath); }
            // Null or any string is accepted here. A null value later makes
            // Environment.ExpandEnvironmentVariables throw ArgumentNullException when the expanded
            // path is requested.
            set { SetProperty(ref _rawDatabaseBackupDirectoryPath, value, () => GetPropertyName(() => RawDatabaseBackupDirectoryPath), new { RawDatabaseBackupDirectoryPath }); }
        }

        [XmlElement(ElementName = "DefaultTickerQuotesType")]
        public TickerQuotesType DefaultTickerQuotesType
        {
            get { return (_defaultTickerQuotesType); }
            set { SetProperty(ref _defaultTickerQuotesType, value, () => GetPropertyName(() => DefaultTickerQuotesType), new { DefaultTickerQuotesType }); }
        }

        [XmlElement(ElementName = "LineChartEngineType")]
        public LineChartEngineType LineChartEngineType
        {
            get { return (_lineChartEngineType); }
            set { SetProperty(ref _lineChartEngineType, value, () => GetPropertyName(() => LineChartEngineType), new { LineChartEngineType }); }
        }

        // Value Display Setting.
        [XmlElement(ElementName = "DecimalValueDisplayPrecision")]
        public int DecimalValueDisplayPrecision
        {
            get { return (_decimalValueDisplayPrecision); }
            set { SetProperty(ref _decimalValueDisplayPrecision, value, () => GetPropertyName(() => DecimalValueDisplayPrecision), new { DecimalValueDisplayPrecision }); }
        }
        /// <summary>
        /// This property has only a getter, so XmlSerializer skips it and nothing extra is written
        /// to the settings file. The text is recomputed from DecimalValueDisplayPrecision on every
        /// read.
        /// </summary>
        public string DecimalValueDisplayFormatString
        {
            get
            {
                string formatString = StringResolver.GetString(-997521454);
                // The precision is substituted into the resolved template. With the default of 2,
                // the template's {0} placeholder becomes "2".
                string result = string.Format(formatString, DecimalValueDisplayPrecision);
                return (result);
            }
        }

        [XmlElement(ElementName = "PercentValueDisplayPrecision")]
        public int PercentValueDisplayPrecision
        {
            get { return (_percentValueDisplayPrecision); }
            set { SetProperty(ref _percentValueDisplayPrecision, value, () => GetPropertyName(() => PercentValueDisplayPrecision), new { PercentValueDisplayPrecision }); }
        }
        /// <summary>
        /// Percent formatting uses a different resolved template from the other four format
        /// strings.
        /// </summary>
        public string PercentValueDisplayFormatString
        {
            get
            {
                string formatString = StringResolver.GetString(-997521467);
                string result = string.Format(formatString, PercentValueDisplayPrecision);
                return (result);
            }
        }

        [XmlElement(ElementName = "StatisticValueDisplayPrecision")]
        public int StatisticValueDisplayPrecision
        {
            get { return (_statisticValueDisplayPrecision); }
            set { SetProperty(ref _statisticValueDisplayPrecision, value, () => GetPropertyName(() => StatisticValueDisplayPrecision), new { StatisticValueDisplayPrecision }); }
        }
        /// <summary>
        /// Statistic formatting reuses the same template as the decimal format, so the two differ
        /// only in the precision inserted.
        /// </summary>
        public string StatisticValueDisplayFormatString
        {
            get
            {
                string formatString = StringResolver.GetString(-997521454);
                string result = string.Format(formatString, StatisticValueDisplayPrecision);
                return (result);
            }
        }

        [XmlElement(ElementName = "TradeQuantityValueDisplayPrecision")]
        public int TradeQuantityValueDisplayPrecision
        {
            get { return (_tradeQuantityValueDisplayPrecision); }
            set { SetProperty(ref _tradeQuantityValueDisplayPrecision, value, () => GetPropertyName(() => TradeQuantityValueDisplayPrecision), new { TradeQuantityValueDisplayPrecision }); }
        }
        /// <summary>
        /// Trade quantities share the decimal template. With the default precision of 0, the {0}
        /// placeholder becomes "0".
        /// </summary>
        public string TradeQuantityValueDisplayFormatString
        {
            get
            {
                string formatString = StringResolver.GetString(-997521454);
                string result = string.Format(formatString, TradeQuantityValueDisplayPrecision);
                return (result);
            }
        }

        [XmlElement(ElementName = "IncomeQuantityValueDisplayPrecision")]
        public int IncomeQuantityValueDisplayPrecision
        {
            get { return (_incomeQuantityValueDisplayPrecision); }
            set { SetProperty(ref _incomeQuantityValueDisplayPrecision, value, () => GetPropertyName(() => IncomeQuantityValueDisplayPrecision), new { IncomeQuantityValueDisplayPrecision }); }
        }
        /// <summary>
        /// Income quantities follow the same template and default precision as trade quantities,
        /// but they can be set independently.
        /// </summary>
        public string IncomeQuantityValueDisplayFormatString
        {
            get
            {
                string formatString = StringResolver.GetString(-997521454);
                string result = string.Format(formatString, IncomeQuantityValueDisplayPrecision);
                return (result);
            }
        }

        /// <summary>
        /// The expansion is redone on each call from the raw stored path, so changes to the
        /// environment are picked up. Variables written as %NAME% that are not defined are left in
        /// the result unchanged.
        /// </summary>
        public string GetExpandedDatabaseBackupDirectoryPath()
        {
            string result = Environment.ExpandEnvironmentVariables(RawDatabaseBackupDirectoryPath);
            return (result);
        }
        #endregion
    }
}
