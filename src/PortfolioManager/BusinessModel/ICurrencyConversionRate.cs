/*
 * A decimal rate read together with its source and target currencies.
 */
namespace PortfolioManager.BusinessModel {
	public interface ICurrencyConversionRate {
		Currency SourceCurrency {
			get;
		}

		decimal ConversionRate {
			get;
		}

		Currency TargetCurrency {
			get;
		}
	}
}
