/*
 * Maps one stored weekly trading window, from a start day and time to an end day and time, onto a
 * row owned by a trading-hours template. A new period starts at Monday 00:00 and ends at Monday
 * 00:00, since AfterConstruction sets both days and the times stay at TimeSpan.Zero. Each setter
 * goes through SetPropertyValue and so through ModelObjectBase.OnChanged, which also raises change
 * events for any dependent properties. ToWeeklyTimeRange copies the four values into a
 * WeekTimeRange for use outside the database layer.
 */
using System;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class MarketTradingHoursPeriodObject : ModelObjectBase
    {
        public MarketTradingHoursPeriodObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<MarketTradingHoursPeriodObject> _typeSafeMarketTradingHoursPeriodObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // XPO calls AfterConstruction only for newly created objects, so loaded periods keep
            // their stored days.
            StartDayOfWeek = DayOfWeek.Monday;
            EndDayOfWeek = DayOfWeek.Monday;
        }

        [NonPersistent]
        public ModelKey<MarketTradingHoursPeriodObject> TypeSafeMarketTradingHoursPeriodObjectID {
            get {
                // The key is built on first read from this object and cached, so every later read
                // returns the same instance.
                if (ReferenceEquals(_typeSafeMarketTradingHoursPeriodObjectID, null)) {
                    _typeSafeMarketTradingHoursPeriodObjectID = this;
                }
                return _typeSafeMarketTradingHoursPeriodObjectID;
            }
        }

        /// <summary>
        /// This association name must match the one on
        /// MarketTradingHoursTemplateObject.MarketTradingHoursPeriodObjects, which is Aggregated,
        /// so deleting the template also deletes its periods.
        /// </summary>
        [Association("MarketTradingHoursTemplateObject-MarketTradingHoursPeriodObjects")]
        public MarketTradingHoursTemplateObject MarketTradingHoursTemplateObject {
            get => _MarketTradingHoursTemplateObject;
            set => SetPropertyValue(nameof(MarketTradingHoursTemplateObject), ref _MarketTradingHoursTemplateObject, value);
        }
        private MarketTradingHoursTemplateObject _MarketTradingHoursTemplateObject;

        public DayOfWeek StartDayOfWeek {
            get => _StartDayOfWeek;
            set => SetPropertyValue(nameof(StartDayOfWeek), ref _StartDayOfWeek, value);
        }
        private DayOfWeek _StartDayOfWeek;

        public TimeSpan StartTime {
            get => _StartTime;
            set => SetPropertyValue(nameof(StartTime), ref _StartTime, value);
        }
        private TimeSpan _StartTime;

        public DayOfWeek EndDayOfWeek {
            get => _EndDayOfWeek;
            set => SetPropertyValue(nameof(EndDayOfWeek), ref _EndDayOfWeek, value);
        }
        private DayOfWeek _EndDayOfWeek;

        public TimeSpan EndTime {
            get => _EndTime;
            set => SetPropertyValue(nameof(EndTime), ref _EndTime, value);
        }

        private TimeSpan _EndTime;

        public WeekTimeRange ToWeeklyTimeRange()
        {
            // No check is made that the end comes after the start, so a period such as Friday
            // 22:00 to Monday 06:00 is passed on as is.
            return new WeekTimeRange(StartDayOfWeek, StartTime, EndDayOfWeek, EndTime);
        }
    }
}
