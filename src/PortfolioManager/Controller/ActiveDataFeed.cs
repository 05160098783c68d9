/*
 * Holds the fixed pairing of a data feed object's key with the plugin info and settings that feed
 * runs with. All three values are set once in the constructor and only read afterwards through
 * getters, so an instance describes one feed and never changes.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

namespace PortfolioManager.Controller
{    
    /// <summary>
    /// Defines a datafeed running with a concrete datafeedplugin.
    /// </summary>
    public class ActiveDataFeed
    {
        private readonly ModelKey<DataFeedObject> m_dataFeedObjectID;
        private readonly DataFeedPluginInfo m_dataFeedPluginInfo;
        private readonly IDataFeedSettings m_dataFeedSettings;

        public ModelKey<DataFeedObject> DataFeedObjectID
        {
            get
            {
                return m_dataFeedObjectID;
            }
        }

        public DataFeedPluginInfo DataFeedPluginInfo
        {
            get
            {
                return m_dataFeedPluginInfo;
            }
        }

        public IDataFeedSettings DataFeedSettings
        {
            get
            {
                return m_dataFeedSettings;
            }
        }
        
        /// <summary>
        /// Stores the three arguments exactly as given, with no checks, so any property returns
        /// null if null was passed here. To change which plugin or settings a feed uses, build a
        /// new instance.
        /// </summary>
        public ActiveDataFeed(ModelKey<DataFeedObject> dataFeedObjectID, DataFeedPluginInfo dataFeedPluginInfo, IDataFeedSettings dataFeedSettings)
        {
            m_dataFeedObjectID = dataFeedObjectID;
            m_dataFeedPluginInfo = dataFeedPluginInfo;
            m_dataFeedSettings = dataFeedSettings;
        }
    }
}
