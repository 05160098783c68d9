/*
 * Represents a futures contract as a ticker whose tick value and tick size live in an editable
 * info copy handed to the base class. Both properties read and write through that copy, raising
 * change notices via SetProperty. Update copies tick values from read-only futures info onto this
 * ticker.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel
{
    public sealed class FuturesTicker : TickerBase, ITickSizeInfo, IDescribedRecord, IDescribedTicker, IFuturesInfo {
        public FuturesTicker(IBusinessModelState businessModelState, FuturesTickerObject futuresTickerObject) :
            base(businessModelState, futuresTickerObject, futuresTickerObject.CreateFuturesInfoDataCopy()) {
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if TickerInfoData does not implement
        /// ITickSizeInfo.
        /// </summary>
        private ITickSizeInfo obtainFuturesInfoData() {
            return (ITickSizeInfo) TickerInfoData;
        }

        public FuturesTickerObject FuturesTickerObject => (FuturesTickerObject) TickerBaseObject;

        public decimal? TickValue
        {
            get { return obtainFuturesInfoData().TickValue; }
            // SetProperty gets getter and setter delegates over the info copy rather than a field
            // reference, because the value is stored there.
            set { this.SetProperty(() => obtainFuturesInfoData().TickValue, v => obtainFuturesInfoData().TickValue = v, value, () => BindableObject.NameOf(() => TickValue), new { TickValue });}
        }

        public decimal? TickSize
        {
            get { return obtainFuturesInfoData().TickSize;}
            set { this.SetProperty(() => obtainFuturesInfoData().TickSize, v => obtainFuturesInfoData().TickSize = v, value, () => BindableObject.NameOf(() => TickSize), new { TickSize });}
        }

        public void Update(IFuturesInfo readOnlyFuturesInfoData)
        {
            TickInfoData.CopyTickValues(this, readOnlyFuturesInfoData);
        }

        public ITickSizeInfo CreateFuturesInfoDataCopy()
        {
            return this.obtainFuturesInfoData().CreateFuturesInfoDataCopy();
        }
    }
}
