/*
 * Builds a fixed snapshot of one market from its MarketObject: its key, name, time zone and weekly
 * trading hours. The constructor reads everything up front, and the properties only return the
 * stored values.
 */
using System;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin;

namespace PortfolioManager.Core
{
    public class MarketInfo
    {
        private readonly MarketObjectWrapper m_marketKey;
        private readonly string m_name;
        private readonly TimeZoneInfo m_timezoneInfo;
        private readonly List<WeekTimeRange> m_marketTradingHours;

        public MarketObjectWrapper MarketKey
        {
            get
            {
                return m_marketKey;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public TimeZoneInfo TimeZoneInfo
        {
            get
            {
                return m_timezoneInfo;
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, typed as IReadOnlyList so callers can't
        /// add to it through this property.
        /// </summary>
        public IReadOnlyList<WeekTimeRange> MarketTradingHours    
        {
            get
            {
                return m_marketTradingHours;
            }
        }

        public MarketInfo(MarketObject marketObject)
        {
            // The key comes from casting the market object to MarketObjectWrapper, so that
            // conversion must be defined for it.
            m_marketKey = (MarketObjectWrapper)marketObject;
            m_name = marketObject.Name;
            // FindSystemTimeZoneById throws when the template's time zone ID is not found on this
            // machine, so construction fails instead of yielding a market without a time zone.
            m_timezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(marketObject.MarketTradingHoursTemplateObject.TimeZoneID);
            m_marketTradingHours = new List<WeekTimeRange>();

            // Each trading hours period of the template becomes one WeekTimeRange, kept in the
            // template's order. An empty collection leaves MarketTradingHours empty.
            foreach (var marketObjectMarketTradingHoursPeriodObject in marketObject.MarketTradingHoursTemplateObject.MarketTradingHoursPeriodObjects)
            {
                var weeklyTimeRange = marketObjectMarketTradingHoursPeriodObject.ToWeeklyTimeRange();
                m_marketTradingHours.Add(weeklyTimeRange);
            }
        }
    }
}
