/*
 * Abstract base holding the run settings shared by data feeds: optional market info, error and
 * thread limits, update interval, manual flag and request throttling. Each property is a plain
 * get/set over its backing field, with no checks and no change notification.
 */
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

namespace PortfolioManager.DataFeed.Core.Plugin
{
    public abstract class DataFeedBase
    {
        private OptionalValue<MarketInfo> m_marketInfo;
        public OptionalValue<MarketInfo> MarketInfo { get => m_marketInfo; set => m_marketInfo = value; }
        private int m_maxErrors;
        public int MaxErrors { get => m_maxErrors; set => m_maxErrors = value; }

        private int m_maxThreads;
        public int MaxThreads { get => m_maxThreads; set => m_maxThreads = value; }

        private int m_updateIntervalInSeconds;
        public int UpdateIntervalInSeconds { get => m_updateIntervalInSeconds; set => m_updateIntervalInSeconds = value; }

        /// <summary>
        /// Typed as int here, not bool, so callers set and test it as a number.
        /// </summary>
        private int m_isManual;
        public int IsManual { get => m_isManual; set => m_isManual = value; }

        /// <summary>
        /// ThrottleRequests, MaximumNumberOfRequests and ThrottleTimeSpanInSeconds are stored
        /// separately. Nothing in this class links them or limits their ranges.
        /// </summary>
        private bool m_throttleRequests;
        public bool ThrottleRequests { get => m_throttleRequests; set => m_throttleRequests = value; }

        private int m_maximumNumberOfRequests;
        public int MaximumNumberOfRequests { get => m_maximumNumberOfRequests; set => m_maximumNumberOfRequests = value; }
        
        private int m_throttleTimeSpanInSeconds;
        public int ThrottleTimeSpanInSeconds { get => m_throttleTimeSpanInSeconds; set => m_throttleTimeSpanInSeconds = value; }
    }
}
