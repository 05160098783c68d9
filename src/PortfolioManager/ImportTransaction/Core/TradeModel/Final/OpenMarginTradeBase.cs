namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
	using PortfolioManager.Validation.Validator;
	using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;

	/// <summary>
	/// Base for positions held on margin; one stored number is read as either leverage or a fixed
	/// margin per contract.
	/// </summary>
	public abstract class OpenMarginTradeBase : OpenTradeBase
	{
		private bool _isFixedMargin;
		private decimal _leverageOrMarginPerContract;

		/// <summary>
		/// Wenn true dann wird LeverageOrMarginPerContract als Margin per Contract angesehen sonst als Leverage
		/// </summary>
		public bool IsFixedMargin
		{
			get
			{
				return _isFixedMargin;
			}
			// Flipping this flag changes how the stored LeverageOrMarginPerContract is read but
			// does not convert its value, so set both together.
			set
			{
				this.SetProperty(ref _isFixedMargin, value, () => this.GetPropertyName(() => IsFixedMargin), new { IsFixedMargin });
			}
		}

		/// <summary>
		/// Wenn IsFixedMargin true ist dann wird dies als Margin per Contract angesehen sonst als Leverage.
		/// </summary>
		public decimal LeverageOrMarginPerContract
		{
			get
			{
				return _leverageOrMarginPerContract;
			}
			// Leverage when IsFixedMargin is false, margin per contract when it is true; the value
			// alone does not tell which.
			set
			{
				this.SetProperty(ref _leverageOrMarginPerContract, value, () => this.GetPropertyName(() => LeverageOrMarginPerContract), new { LeverageOrMarginPerContract });
			}
		}
	}
}
