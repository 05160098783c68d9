/*
 * Holds the stored settings of one external data feed connector as an XPO object: identity and
 * descriptive fields, limits on errors, threads and requests, an update interval, a free-form
 * settings string, and references to a user and a market. Every setter goes through
 * SetPropertyValue so XPO tracks the change within the owning UnitOfWork, and new instances get an
 * empty CustomSettings string from AfterConstruction.
 */
using DevExpress.Xpo;
using System;
using DevExpress.Data.Filtering;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Settings of an external data feed connector
    /// </summary>
    public class DataFeedObject : ModelObjectBase
    {
        /// <summary>
        /// The UnitOfWork passed in becomes the session that loads, tracks and saves this object.
        /// </summary>
        public DataFeedObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Cache for the typed key; it stays null until TypeSafeDataFeedObjectID is first read.
        /// </summary>
        ModelKey<DataFeedObject> typeSafeId;
        /// <summary>
        /// NonPersistent keeps XPO from mapping this property to a database column, so the key
        /// exists only in memory for each loaded instance.
        /// </summary>
        [NonPersistent]
        public ModelKey<DataFeedObject> TypeSafeDataFeedObjectID
        {
            get
            {
                // On the first read the object is converted to its typed key by the cast and
                // stored; later reads return that same stored instance without converting again.
                return typeSafeId == null ? typeSafeId = (ModelKey<DataFeedObject>)this : typeSafeId;
            }
        }

        /// <summary>
        /// XPO pairs this reference with the collection end that carries the same association name,
        /// so both ends describe one relationship.
        /// </summary>
        [DevExpress.Xpo.Association("UserObject-DataFeedObjects")]
        public UserObject UserObject
        {
            get { return userObject; }
            // SetPropertyValue stores the value in the backing field and raises the change
            // notification XPO uses to mark the object as modified.
            set { SetPropertyValue("UserObject", ref userObject, value); }
        }

        private UserObject userObject;

        private string dataFeedId;

        public string DataFeedID
        {
            get { return dataFeedId; }
            set { SetPropertyValue("DataFeedID", ref dataFeedId, value); }
        }

        private string name;

        /// <summary>
        /// Size sets the maximum length of the mapped string column, here 64 characters.
        /// </summary>
        [Size(64)]
        public string Name
        {
            get { return name; }
            set { SetPropertyValue("Name", ref name, value); }
        }

        private string version;

        [Size(32)]
        public string Version
        {
            get { return version; }
            set { SetPropertyValue("Version", ref version, value); }
        }

        private string author;

        [Size(256)]
        public string Author
        {
            get { return author; }
            set { SetPropertyValue("Author", ref author, value); }
        }

        private ExactDataFeedType exactDataFeedType;

        public ExactDataFeedType ExactDataFeedType
        {
            get { return exactDataFeedType; }
            set { SetPropertyValue("ExactDataFeedType", ref exactDataFeedType, value); }
        }

        private int maxErrors;

        public int MaxErrors
        {
            get { return maxErrors; }
            set { SetPropertyValue("MaxErrors", ref maxErrors, value); }
        }

        private int maxThreads;

        public int MaxThreads
        {
            get { return maxThreads; }
            set { SetPropertyValue("MaxThreads", ref maxThreads, value); }
        }

        private int priority;

        public int Priority
        {
            get { return priority; }
            set { SetPropertyValue("Priority", ref priority, value); }
        }

        private int updateIntervalInSeconds;

        public int UpdateIntervalInSeconds
        {
            get { return updateIntervalInSeconds; }
            set { SetPropertyValue("UpdateIntervalInSeconds", ref updateIntervalInSeconds, value); }
        }

        private bool isManual;

        public bool IsManual
        {
            get { return isManual; }
            set { SetPropertyValue("IsManual", ref isManual, value); }
        }

        /// <summary>
        /// Throttling limits the number of requests a viewer will send per unit time.
        /// </summary>
        private bool throttleRequests;

        public bool ThrottleRequests
        {
            get { return throttleRequests; }
            set { SetPropertyValue("ThrottleRequests", ref throttleRequests, value); }
        }

        /// <summary>
        /// Throttling limits the number of requests a viewer will send per unit time.
        /// </summary>
        private int maximumNumberOfRequests;

        public int MaximumNumberOfRequests
        {
            get { return maximumNumberOfRequests; }
            set { SetPropertyValue("MaximumNumberOfRequests", ref maximumNumberOfRequests, value); }
        }

        private int throttleTimeSpanInSeconds;

        public int ThrottleTimeSpanInSeconds
        {
            get { return throttleTimeSpanInSeconds; }
            set { SetPropertyValue("ThrottleTimeSpanInSeconds", ref throttleTimeSpanInSeconds, value); }
        }

        /// <summary>
        /// These are the settings which are specific to the ExactDataFeedType
        /// This info is used to construct the Datafeed
        /// </summary>
        private string customSettings;

        /// <summary>
        /// The large size lets the connector-specific settings text hold far more than the other
        /// sized string columns, which are capped at 256 characters or fewer.
        /// </summary>
        [Size(65536)]
        public string CustomSettings
        {
            get { return customSettings; }
            set { SetPropertyValue("CustomSettings", ref customSettings, value); }
        }

        private MarketObject marketObject;

        [DevExpress.Xpo.Association("MarketObject-DataFeedObjects")]
        public MarketObject MarketObject
        {
            get { return marketObject; }
            // nameof(MarketObject) yields the same property name string that the other setters
            // pass as a literal.
            set { SetPropertyValue<MarketObject>(nameof(MarketObject), ref this.marketObject, value); }
        }

        /// <summary>
        /// XPO calls AfterConstruction only when a new object is created, not when one is loaded,
        /// so existing rows keep their stored CustomSettings.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Starting with an empty string means a new feed's settings read as empty text rather
            // than null.
            this.CustomSettings = string.Empty;
        }
    }
}
