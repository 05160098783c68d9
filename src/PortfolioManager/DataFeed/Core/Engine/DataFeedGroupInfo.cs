using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.DataFeed.Core.Engine
{
    /// <summary>
    /// Defines settings for a plugin manager.
    /// </summary>
    public class DataFeedGroupInfo : SimpleBindableObject
    {
        #region Non-thread-safe Properties (immutable)
        private readonly DataFeedGroupKey m_groupKey;
        /// <summary>
        /// Defines the group key
        /// </summary>
        public DataFeedGroupKey GroupKey
        {
            get
            {
                return m_groupKey;
            }
        }
        #endregion

        #region Non-thread-safe Properties (mutable)
        private DataFeedStatusType m_dataFeedStatusType;
        /// <summary>
        /// Defines the availability in terms of its running status.
        /// </summary>
        public DataFeedStatusType DataFeedStatusType
        {
            get
            {
                return m_dataFeedStatusType;
            }
            set
            {
                // SetProperty on the base class raises change notification for the named property.
                SetProperty(ref m_dataFeedStatusType, value, () => DataFeedStatusType);
            }
        }

        private string m_marketName;
        /// <summary>
        /// Defines the marketname.
        /// </summary>
        public string MarketName
        {
            get
            {
                return m_marketName;
            }
            set
            {
                SetProperty(ref m_marketName, value, () => MarketName);
            }
        }

        private ExactDataFeedType m_exactDataFeedType;
        /// <summary>
        /// Defines the concrete datafeedtype (all instance, non instance or custom instance).
        /// </summary>
        public ExactDataFeedType ExactDataFeedType
        {
            get
            {
                return m_exactDataFeedType;
            }
            set
            {
                SetProperty(ref m_exactDataFeedType, value, () => ExactDataFeedType);
            }
        }

        private DataFeedDataType m_dataFeedDataType;
        /// <summary>
        /// Defines the data type delivered by the datafeeds of this group.
        /// </summary>
        public DataFeedDataType DataFeedDataType
        {
            get
            {
                return m_dataFeedDataType;
            }
            set
            {
                SetProperty(ref m_dataFeedDataType, value, () => DataFeedDataType);
            }
        }

        private bool m_isManual;
        /// <summary>
        /// Defines whether a datafeed should be loaded manually.
        /// </summary>
        public bool IsManual
        {
            get
            {
                return m_isManual;
            }
            set
            {
                SetProperty(ref m_isManual, value, () => IsManual);
            }
        }
        /// <summary>
        /// Defines the current selected datafeed plugin info.
        /// </summary>
        private DataFeedPluginInfo m_selectedDataFeedPluginInfo;

        /// <summary>
        /// Defines the current selected datafeed plugin info.
        /// </summary>
        public DataFeedPluginInfo SelectedDataFeedPluginInfo
        {
            get
            {
                return m_selectedDataFeedPluginInfo;
            }
            set
            {
                SetProperty(ref m_selectedDataFeedPluginInfo, value, () => SelectedDataFeedPluginInfo);
            }
        }
        #endregion
        
        public DataFeedGroupInfo(DataFeedGroupKey groupKey)
        {
            m_groupKey = groupKey;
        }

        /// <summary>
        /// Hash and equality use only the immutable GroupKey, so mutable properties can change
        /// while the object sits in a hash set or dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            return GroupKey.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var objAsInfo = obj as DataFeedGroupInfo;
            if (objAsInfo != null)
            {
                // The cast selects the KeyedEntityBase Equals overload, so equality follows that
                // base type's key comparison.
                return GroupKey.Equals((KeyedEntityBase)objAsInfo.GroupKey);
            }

            // Null and non-DataFeedGroupInfo arguments are never equal.
            return false;
        }
    }
}
