using PortfolioManager.DatabaseModel;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// The base class for a margined Trade (e.g. Forex, Futures or Margin Shares)
    /// </summary>
    public abstract class OpenMarginTradeBase : OpenTradeBase
    {
        #region private members

        /// <summary>
        /// This flag decides how LeverageOrMarginPerContract is read: true means margin per
        /// contract, false means leverage.
        /// </summary>
        private bool _isFixedMargin;
        private decimal _leverageOrMarginPerContract;

        #endregion
        #region public properties

        /// <summary>
        /// Indicates whether a fixed margin per contract is used
        /// </summary>
        public bool IsFixedMargin { get { return _isFixedMargin; } set { SetProperty(ref _isFixedMargin, value, () => IsFixedMargin); } }


        /// <summary>
        /// Contains either the leverage or the margin per contract
        /// </summary>
        public decimal LeverageOrMarginPerContract { get { return _leverageOrMarginPerContract; } set { SetProperty(ref _leverageOrMarginPerContract, value, () => LeverageOrMarginPerContract); } }

        #endregion
 
    }
}
