/*
 * Stock-specific ticker record that adds dividend data: a pay date, an ex-dividend date and a rate
 * per unit. It owns its income records and resolves its effective currency from either an override
 * currency or the market's currency. Data leaves through an AutoMapper copy into a separate
 * DividendInfoData instance. Data enters through Update, which hands the incoming data to
 * DividendInfoData.CopyNonNullFields.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;

using AutoMapper;

using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace PortfolioManager.DatabaseModel
{
    public class StockTickerObject : TickerBaseObject, IDividendTrade, IDescribedRecord, IDescribedTicker, IDividendStockInfo
    {
        public StockTickerObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<StockTickerObject> TypeSafeStockTickerObjectID
        {
            get
            {
                if (_typeSafeStockTickerObjectID == null)
                    _typeSafeStockTickerObjectID = this;

                return _typeSafeStockTickerObjectID;
            }
        }

        /// <summary>
        /// Aggregated means deleting this ticker also deletes its income records. The string passed
        /// to GetList must match the property name.
        /// </summary>
        [Association("StockTickerObject-IncomeBaseObjects"), Aggregated]
        public IList<IncomeBaseObject> IncomeBaseObjects
        {
            get { return GetList<IncomeBaseObject>("IncomeBaseObjects"); }
        }


        /// <summary>
        /// Chooses which currency SelectedCurrencyObject uses: true selects
        /// TheDifferentCurrencyObject, false selects the market's currency.
        /// </summary>
        public bool IsCurrencyDifferent
        {
            get
            {
                return _isCurrencyDifferent;
            }
            set
            {
                SetPropertyValue(nameof(IsCurrencyDifferent), ref _isCurrencyDifferent, value);
            }
        }

        [Association("TheDifferentCurrencyObject-StockTickerObjects")]
        public CurrencyObject TheDifferentCurrencyObject
        {
            get
            {
                return _theDifferentCurrencyObject;
            }
            set
            {
                SetPropertyValue(nameof(TheDifferentCurrencyObject), ref _theDifferentCurrencyObject, value);
            }
        }

        /// <summary>
        /// The criteria expression can be evaluated in database queries as well as in memory. For
        /// example, with IsCurrencyDifferent false and the market's currency set to X, the alias
        /// yields X, whatever TheDifferentCurrencyObject holds.
        /// </summary>
        [PersistentAlias("Iif(IsCurrencyDifferent = true, TheDifferentCurrencyObject, MarketObject.CurrencyObject)")]
        public CurrencyObject SelectedCurrencyObject { get { return (CurrencyObject)EvaluateAlias("SelectedCurrencyObject"); } }
        /// <summary>
        /// Base-class code that reads CurrencyObject receives the alias result, so this property
        /// has no field or setter of its own.
        /// </summary>
        public override CurrencyObject CurrencyObject
        {
            get
            {
                return SelectedCurrencyObject;
            }
        }

        public DateTime? DividendPayDate
        {
            get
            {
                return _dividendPayDate;
            }
            set
            {
                SetPropertyValue(nameof(DividendPayDate), ref _dividendPayDate, value);
            }
        }

        public DateTime? ExDividendDate
        {
            get
            {
                return _exDividendDate;
            }
            set
            {
                SetPropertyValue(nameof(ExDividendDate), ref _exDividendDate, value);
            }
        }

        /// <summary>
        /// Allows ten fractional digits but only eight integer digits.
        /// </summary>
        [DbType("decimal(18, 10)")]
        public decimal? DividendRatePerUnit
        {
            get
            {
                return _dividendRatePerUnit;
            }
            set
            {
                SetPropertyValue(nameof(DividendRatePerUnit), ref _dividendRatePerUnit, value);
            }
        }


        /// <summary>
        /// Lets callers holding the base type receive the dividend-aware copy.
        /// </summary>
        public override IDescribedRecord CreateTickerInfoDataCopy ()
        {
 	        return CreateStockInfoDataCopy();
        }
        public IDividendTrade CreateStockInfoDataCopy ()
        {
            // Mapping uses IDividendTrade as the source type, so only the members configured for
            // that mapping are copied. The caller gets a new DividendInfoData, not this persistent
            // object.
            DividendInfoData result = new DividendInfoData();
            MapperProvider.GetMapper().Map<IDividendTrade, DividendInfoData>(this, result);
            return result;
        }


        /// <summary>
        /// Throws InvalidCastException if the argument does not implement IDividendStockInfo; a
        /// null argument passes the cast unchanged.
        /// </summary>
        public override void Update (IDescribedTicker readOnlyTickerInfoData)
        {
            Update((IDividendStockInfo)readOnlyTickerInfoData);
        }
        public void Update (IDividendStockInfo readOnlyStockInfoData)
        {
            // The field-by-field copy is delegated to DividendInfoData, which receives this record
            // together with the read-only input.
            DividendInfoData.CopyNonNullFields(this, readOnlyStockInfoData);
        }       
        #region Private variables...
        private ModelKey<StockTickerObject> _typeSafeStockTickerObjectID;

        private bool _isCurrencyDifferent;
        private CurrencyObject _theDifferentCurrencyObject;
        private DateTime? _dividendPayDate;
        private DateTime? _exDividendDate;
        private decimal? _dividendRatePerUnit;
        #endregion
    }
}
