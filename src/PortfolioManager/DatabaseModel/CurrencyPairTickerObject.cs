/*
 * Persists a currency pair ticker defined by a base currency and a term currency, each linked
 * through an association whose name matches a collection on CurrencyObject. The inherited
 * CurrencyObject resolves to the term currency. Updating from a described ticker casts it to
 * ICurrencyPairInfo and hands the copy of values to CurrencyPairInfoData.UpdateCore.
 * CreateCurrencyPairInfoDataCopy works the other way, using AutoMapper to fill a new
 * CurrencyPairInfoData from this object.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using AutoMapper;

namespace PortfolioManager.DatabaseModel
{
    public class CurrencyPairTickerObject : TickerBaseObject, IEditableCurrencyPairInfo, IDescribedRecord, IDescribedTicker, ICurrencyPairInfo
    {
        public CurrencyPairTickerObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CurrencyPairTickerObject> typeSafeCurrencyPairTickerObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New tickers start with an empty Symbol rather than null.
            Symbol = string.Empty;
        }

        [NonPersistent()]
        public ModelKey<CurrencyPairTickerObject> TypeSafeCurrencyPairTickerObjectID
        {
            get
            {
                if (typeSafeCurrencyPairTickerObjectID == null)
                {
                    typeSafeCurrencyPairTickerObjectID = this;
                }

                return typeSafeCurrencyPairTickerObjectID;
            }
        }

        [Aggregated()]
        [Association("CurrencyPairTickerObject-CurrencyConversionMapObjects")]
        public IList<CurrencyConversionMapObject> CurrencyConversionMapObjects
        {
            get
            {
                return GetList<CurrencyConversionMapObject>("CurrencyConversionMapObjects");
            }
        }

        private CurrencyObject _baseCurrencyObject;

        [Association("BaseCurrencyObject-CurrencyPairTickerObjectsBase")]
        public CurrencyObject BaseCurrencyObject
        {
            get
            {
                return _baseCurrencyObject;
            }

            set
            {
                SetPropertyValue(nameof(BaseCurrencyObject), ref _baseCurrencyObject, value);
            }
        }

        private CurrencyObject _termCurrencyObject;

        [Association("TermCurrencyObject-CurrencyPairTickerObjectsTerm")]
        public CurrencyObject TermCurrencyObject
        {
            get
            {
                return _termCurrencyObject;
            }

            set
            {
                SetPropertyValue(nameof(TermCurrencyObject), ref _termCurrencyObject, value);
            }
        }

        /// <summary>
        /// The term currency serves as the ticker's currency: for a pair with base A and term B,
        /// callers of CurrencyObject get B.
        /// </summary>
        public override CurrencyObject CurrencyObject => TermCurrencyObject;

        public override void Update(IDescribedTicker readOnlyTickerInfoData)
        {
            // The explicit cast throws InvalidCastException when the argument does not implement
            // ICurrencyPairInfo, so nothing is updated in that case.
            Update((ICurrencyPairInfo)readOnlyTickerInfoData);
        }

        public void Update(ICurrencyPairInfo readOnlyCurrencyPairInfoData)
        {
            // The copying itself is done by a static method on CurrencyPairInfoData, which keeps
            // the update logic beside the data class.
            CurrencyPairInfoData.UpdateCore(this, readOnlyCurrencyPairInfoData);
        }

        public override IDescribedRecord CreateTickerInfoDataCopy()
        {
            return CreateCurrencyPairInfoDataCopy();
        }

        public IEditableCurrencyPairInfo CreateCurrencyPairInfoDataCopy()
        {
            // A fresh CurrencyPairInfoData is filled from this ticker's values, so the caller gets
            // a separate object to edit instead of this persistent one.
            CurrencyPairInfoData currencyPairInfoData = new CurrencyPairInfoData();
            MapperProvider.GetMapper().Map<IEditableCurrencyPairInfo, CurrencyPairInfoData>(this, currencyPairInfoData);
            return currencyPairInfoData;
        }
    }
}
