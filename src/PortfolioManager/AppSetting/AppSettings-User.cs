/*
 * Holds the user-editable data-feed and evaluation settings as bindable, XML-serializable objects.
 * Each property setter passes its backing field by reference to the base class's SetProperty,
 * along with a property-name lambda and an anonymous object carrying the property's value. The
 * constructors assign the fields directly, so no setter runs during construction. Copy on either
 * class returns what the mapper from MapperProvider produces when mapping the instance onto its
 * own type, so what gets duplicated depends on that mapper's configuration.
 */
namespace PortfolioManager.AppSetting
{
    #region Using Directives

    using System;
    using System.Linq.Expressions;
    using System.Xml.Serialization;
    using DataFeed.Core.Engine.Module;
    using License.CustomGenerator;
    using Util.Binding;

    #endregion

    #region Class UserDataFeedSettings

    [Serializable]
    public class UserDataFeedSettings : SimpleBindableObject, IReadOnlyUserDataFeedSettings
    {
        #region Fields

        private DataFeedEngineModeType _dataFeedEngineModeType;
        private int _maximumNumberOfDaysOfTickDataToDownload;
        private int _maximumNumberOfDaysOfRealtimeDataToDownload;
        private int _maximumNumberOfYearsOfEndOfDayDataToDownload;

        #endregion

        #region Constructors

        public UserDataFeedSettings()
        {
            // Tick and realtime limits are counted in days (7 and 30), but the end-of-day limit is
            // counted in years (25).
            _dataFeedEngineModeType = DataFeedEngineModeType.Smart;
            _maximumNumberOfDaysOfTickDataToDownload = 7;
            _maximumNumberOfDaysOfRealtimeDataToDownload = 30;
            _maximumNumberOfYearsOfEndOfDayDataToDownload = 25;
        }

        #endregion

        #region Methods

        public UserDataFeedSettings Copy() =>
            MapperProvider.GetMapper().Map<UserDataFeedSettings, UserDataFeedSettings>(this);

        #endregion

        #region Properties

        [XmlElement(ElementName = "DataFeedEngineModeType")]
        public DataFeedEngineModeType DataFeedEngineModeType
        {
            get => _dataFeedEngineModeType;
            // The anonymous object is built before SetProperty runs, so it holds what the getter
            // returns at that moment, which is the old value. For example, changing the mode away
            // from Smart passes { DataFeedEngineModeType = Smart }.
            set => SetProperty(
                ref _dataFeedEngineModeType,
                value,
                () => GetPropertyName(() => DataFeedEngineModeType),
                new { DataFeedEngineModeType });
        }

        [XmlElement(ElementName = "MaximumNumberOfDaysOfTickDataToDownload")]
        public int MaximumNumberOfDaysOfTickDataToDownload
        {
            get => _maximumNumberOfDaysOfTickDataToDownload;
            // Nothing here checks the range, so 0 or a negative day count is passed on as given.
            // The first change from the default carries 7 in its anonymous object.
            set => SetProperty(
                ref _maximumNumberOfDaysOfTickDataToDownload,
                value,
                () => GetPropertyName(() => MaximumNumberOfDaysOfTickDataToDownload),
                new { MaximumNumberOfDaysOfTickDataToDownload });
        }

        [XmlElement(ElementName = "MaximumNumberOfDaysOfRealtimeDataToDownload")]
        public int MaximumNumberOfDaysOfRealtimeDataToDownload
        {
            get => _maximumNumberOfDaysOfRealtimeDataToDownload;
            set => SetProperty(
                ref _maximumNumberOfDaysOfRealtimeDataToDownload,
                value,
                () => GetPropertyName(() => MaximumNumberOfDaysOfRealtimeDataToDownload),
                new { MaximumNumberOfDaysOfRealtimeDataToDownload });
        }

        [XmlElement(ElementName = "MaximumNumberOfYearsOfEndOfDayDataToDownload")]
        public int MaximumNumberOfYearsOfEndOfDayDataToDownload
        {
            get => _maximumNumberOfYearsOfEndOfDayDataToDownload;
            set => SetProperty(
                ref _maximumNumberOfYearsOfEndOfDayDataToDownload,
                value,
                () => GetPropertyName(() => MaximumNumberOfYearsOfEndOfDayDataToDownload),
                new { MaximumNumberOfYearsOfEndOfDayDataToDownload });
        }

        #endregion
    }

    #endregion
    
    #region Class UserEvaluationSettings

    [Serializable]
    public class UserEvaluationSettings : SimpleBindableObject, IReadOnlyUserEvaluationSettings
    {
        #region Fields

        private LicenseEditionTypeXmlSerializer _licenseEditionTypeXmlSerializer;

        #endregion

        #region Constructors

        public UserEvaluationSettings()
        {
            // Assigning the enum value to this field compiles only through a user-defined implicit
            // conversion from LicenseEditionType, so the default is Professional wrapped in the
            // serializer type.
            _licenseEditionTypeXmlSerializer = LicenseEditionType.Professional;
        }

        /// <summary>
        /// The evaluation window's settings, made once the trial terms and the monitor are read;
        /// neither holds an edition, so the default edition stays.
        /// </summary>
        public UserEvaluationSettings(TrialSettings evaluationSettings, LicenseBase evaluationMonitor)
            : this()
        {
        }

        #endregion

        #region Methods

        public UserEvaluationSettings Copy() =>
            MapperProvider.GetMapper().Map<UserEvaluationSettings, UserEvaluationSettings>(this);

        #endregion

        #region Properties

        /// <summary>
        /// This property has no XmlElement attribute, so XmlSerializer tags it with the property
        /// name. Renaming the property would leave stored values unread, and they would fall back
        /// to the Professional default.
        /// </summary>
        public LicenseEditionTypeXmlSerializer LicenseEditionTypeXmlSerializer
        {
            get => _licenseEditionTypeXmlSerializer;
            set => SetProperty(
                ref _licenseEditionTypeXmlSerializer,
                value,
                () => GetPropertyName(() => LicenseEditionTypeXmlSerializer),
                new { LicenseEditionTypeXmlSerializer });
        }

        #endregion
    }

    #endregion
}
