/*
 * Stores a named set of weekly trading periods together with the time zone they are in and the
 * markets that use it. The template aggregates its MarketTradingHoursPeriodObject rows, so they
 * are saved and deleted with it. MarketObject rows link to it through a second association. Name
 * is uniquely indexed, so each stored template needs its own name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class MarketTradingHoursTemplateObject : ModelObjectBase
    {
        public MarketTradingHoursTemplateObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<MarketTradingHoursTemplateObject> _typeSafeMarketTradingHoursTemplateObjectID;

        public override void AfterConstruction() {
            base.AfterConstruction();
            // Every new template starts with an empty name, and because Name is uniquely indexed a
            // second template can only be saved once one of the two names has been changed.
            Name = string.Empty;
        }

        [NonPersistent]
        public ModelKey<MarketTradingHoursTemplateObject> TypeSafeMarketTradingHoursTemplateObjectID {
            get {
                if (ReferenceEquals(_typeSafeMarketTradingHoursTemplateObjectID, null)) {
                    // The key is built on first read from this object and cached, so every later
                    // read returns the same instance.
                    _typeSafeMarketTradingHoursTemplateObjectID = this;
                }
                return _typeSafeMarketTradingHoursTemplateObjectID;
            }
        }

        private string _Name;

        [Size(64)]
        [Indexed(Unique = true)]
        public string Name {
            get => _Name;
            set => SetPropertyValue(nameof(Name), ref _Name, value);
        }

        private string _Description;

        [Size(2048)]
        public string Description {
            get => _Description;
            set => SetPropertyValue(nameof(Description), ref _Description, value);
        }

        [Association("MarketTradingHoursTemplateObject-MarketObjects")]
        public IList<MarketObject> MarketObjects => GetList<MarketObject>("MarketObjects");

        /// <summary>
        /// Aggregated makes the periods part of this template: they are committed with it and
        /// deleted when it is deleted.
        /// </summary>
        [Association("MarketTradingHoursTemplateObject-MarketTradingHoursPeriodObjects"), Aggregated]
        public IList<MarketTradingHoursPeriodObject> MarketTradingHoursPeriodObjects
            => GetList<MarketTradingHoursPeriodObject>(nameof(this.MarketTradingHoursPeriodObjects));

        /// <summary>
        /// The column holds at most 32 characters.
        /// </summary>
        [Size(32)]
        public string TimeZoneID {
            get => _TimeZoneID;
            set => SetPropertyValue(nameof(TimeZoneID), ref _TimeZoneID, value);
        }
        private string _TimeZoneID;
    }
}
