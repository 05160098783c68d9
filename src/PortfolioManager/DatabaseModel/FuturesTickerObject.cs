/*
 * Represents a futures ticker with tick size, tick value and an optional currency override,
 * persisted through XPO. The effective currency is worked out by a persistent alias, so the same
 * rule applies both in memory and in queries, and the CurrencyObject override returns that result.
 * Tick data goes out as a detached TickInfoData snapshot mapped through AutoMapper, and it comes
 * back in through Update, which accepts only data that implements IFuturesInfo.
 */
using DevExpress.Xpo;
using AutoMapper;

namespace PortfolioManager.DatabaseModel
{
    public class FuturesTickerObject : TickerBaseObject, ITickSizeInfo, IDescribedRecord, IDescribedTicker, IFuturesInfo
    {
        public FuturesTickerObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key built lazily on first access.
        /// </summary>
        private ModelKey<FuturesTickerObject> _typeSafeFuturesTickerObjectID;
        /// <summary>
        /// Backing fields for the persisted properties below. TickValue and TickSize are nullable,
        /// so a ticker may have no tick data.
        /// </summary>
        private bool isCurrencyDifferent;
        private CurrencyObject theDifferentCurrencyObject;
        private decimal? tickValue;
        private decimal? tickSize;

        [NonPersistent()]
        public ModelKey<FuturesTickerObject> TypeSafeFuturesTickerObjectID
        {
            get
            {
                if (this._typeSafeFuturesTickerObjectID == null)
                {
                    this._typeSafeFuturesTickerObjectID = (ModelKey<FuturesTickerObject>)this;
                }

                return this._typeSafeFuturesTickerObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public bool IsCurrencyDifferent
        {
            get { return this.isCurrencyDifferent; }
            set { base.SetPropertyValue("IsCurrencyDifferent", ref this.isCurrencyDifferent, value); }
        }

        /// <summary>
        /// Override currency, consulted only while IsCurrencyDifferent is true.
        /// </summary>
        [Association("TheDifferentCurrencyObject-FuturesTickerObjects")]
        public CurrencyObject TheDifferentCurrencyObject
        {
            get { return this.theDifferentCurrencyObject; }
            set { base.SetPropertyValue("TheDifferentCurrencyObject", ref this.theDifferentCurrencyObject, value); }
        }

        /// <summary>
        /// When IsCurrencyDifferent is true, the result is TheDifferentCurrencyObject, for example
        /// a EUR override on a market that trades in USD. Otherwise the result is the market's
        /// currency, and the override is ignored even if it has been set.
        /// </summary>
        [PersistentAlias("Iif(IsCurrencyDifferent = true, TheDifferentCurrencyObject, MarketObject.CurrencyObject)")]
        public CurrencyObject SelectedCurrencyObject
        {
            get { return (CurrencyObject)(EvaluateAlias("SelectedCurrencyObject")); }
        }

        /// <summary>
        /// Callers that use the base-class CurrencyObject get the effective currency chosen by the
        /// alias.
        /// </summary>
        public override CurrencyObject CurrencyObject
        {
            get { return this.SelectedCurrencyObject; }
        }

        /// <summary>
        /// decimal(18, 6) keeps 12 integer digits and 6 decimal places.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal? TickValue
        {
            get { return this.tickValue; }
            set { base.SetPropertyValue("TickValue", ref this.tickValue, value); }
        }

        /// <summary>
        /// decimal(18, 10) keeps 10 decimal places for very small ticks, such as 0.0000005, leaving
        /// 8 integer digits.
        /// </summary>
        [DbType("decimal(18, 10)")]
        public decimal? TickSize
        {
            get { return this.tickSize; }
            set { base.SetPropertyValue("TickSize", ref this.tickSize, value); }
        }

        public override IDescribedRecord CreateTickerInfoDataCopy()
        {
            return this.CreateFuturesInfoDataCopy();
        }

        /// <summary>
        /// Maps only the ITickSizeInfo members into a new TickInfoData, so the copy does not change
        /// when this entity changes.
        /// </summary>
        public ITickSizeInfo CreateFuturesInfoDataCopy()
        {
            var futuresInfoData = new TickInfoData();
            MapperProvider.GetMapper().Map<ITickSizeInfo, TickInfoData>(this, futuresInfoData);
            return futuresInfoData;
        }

        /// <summary>
        /// This cast throws InvalidCastException if the argument does not implement IFuturesInfo.
        /// </summary>
        public override void Update(IDescribedTicker readOnlyTickerInfoData)
        {
            this.Update((IFuturesInfo)readOnlyTickerInfoData);
        }

        public void Update(IFuturesInfo readOnlyFuturesInfoData)
        {
            // The copy is done by TickInfoData, the same type that produces snapshots, which keeps
            // the copied fields in one place.
            TickInfoData.CopyTickValues(this, readOnlyFuturesInfoData);
        }
    }
}
