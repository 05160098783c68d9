/*
 * A read-only account transaction that gives both Amount and AmountInAccountCurrency, with an
 * ICurrencyConversionRate alongside.
 */
using System;

namespace PortfolioManager.BusinessModel {
	public interface IAccountTransaction : IBusinessModelMember, IDispatcherAware {
		Account Account {
			get;
		}

		DateTime TransactionDate {
			get;
		}

		ICurrencyConversionRate CurrencyConversionRate {
			get;
		}

		Money Amount {
			get;
		}

		Money AmountInAccountCurrency {
			get;
		}

		string Category {
			get;
		}

		string Description {
			get;
		}
	}
}
