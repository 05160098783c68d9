/*
 * Presents a stock ticker's dividend pay date, ex-dividend date and per-unit dividend rate. These
 * values are read from and written to a dividend data copy that the constructor builds from the
 * stock ticker object and hands to the base class. Each setter goes through SetProperty with a
 * getter, a setter, the new value, the property name and an anonymous object. Update merges only
 * non-null dividend fields from another source, and CreateStockInfoDataCopy passes the copy
 * request to the held data.
 */
using System;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel
{
    public sealed class StockTicker : TickerBase, IDividendTrade, IDescribedRecord, IDescribedTicker, IDividendStockInfo
    {
        //constructors
        public StockTicker(IBusinessModelState businessModelState, StockTickerObject stockTickerObject)
            : base(businessModelState, stockTickerObject, stockTickerObject.CreateStockInfoDataCopy())
        {
            Initialize();
        }

        //methods
        private void Initialize()
        {
        }

        //properties

        private IDividendTrade TickerInfoData => (IDividendTrade) base.TickerInfoData;

        /// <summary>
        /// Casts the base ticker object, so it only succeeds for the StockTickerObject passed to
        /// the constructor.
        /// </summary>
        public StockTickerObject StockTickerObject => (StockTickerObject)TickerBaseObject;

        public DateTime? DividendPayDate
        {
            get { return TickerInfoData.DividendPayDate; }
            set
            {
                // The anonymous object is built before the call, so it holds the pay date as it
                // was before this assignment.
                this.SetProperty(
                    () => TickerInfoData.DividendPayDate,
                    x => TickerInfoData.DividendPayDate = x,
                    value,
                    () => NameOf(() => DividendPayDate),
                    new { DividendPayDate });
            }
        }

        public DateTime? ExDividendDate
        {
            get { return TickerInfoData.ExDividendDate; }
            set
            {
                // This follows the same SetProperty pattern as the pay date, applied to the
                // ex-dividend date of the held data.
                this.SetProperty(
                    () => TickerInfoData.ExDividendDate,
                    x => TickerInfoData.ExDividendDate = x,
                    value,
                    () => NameOf(() => ExDividendDate),
                    new { ExDividendDate });
            }
        }

        public decimal? DividendRatePerUnit
        {
            get { return TickerInfoData.DividendRatePerUnit; }
            set
            {
                // This follows the same pattern for the rate; a null value is a valid rate here,
                // since the property is nullable.
                this.SetProperty(
                    () => TickerInfoData.DividendRatePerUnit,
                    x => TickerInfoData.DividendRatePerUnit = x,
                    value,
                    () => NameOf(() => DividendRatePerUnit),
                    new { DividendRatePerUnit });
            }
        }

        //methods
        public void Update(IDividendStockInfo readOnlyStockInfoData)
        {
            // Passes this ticker and the read-only source to DividendInfoData.CopyNonNullFields,
            // so fields that are null in the source do not overwrite the current values.
            DividendInfoData.CopyNonNullFields(this, readOnlyStockInfoData);
        }

        public IDividendTrade CreateStockInfoDataCopy()
        {
            // The copy is made from the held dividend data, not from the StockTickerObject.
            return TickerInfoData.CreateStockInfoDataCopy();
        }
    }
}
