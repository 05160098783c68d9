/*
 * A read-only trade expense that holds its amount three ways: as given, in trade currency and in
 * account currency. A conversion rate is given for each converted form. Three IsXDifferent flags
 * accompany the date, the account and the currency.
 */
using PortfolioManager.DatabaseModel;
using System;

namespace PortfolioManager.BusinessModel {
	public interface ITradeExpense : IBusinessModelMember, IDispatcherAware {
		string Name {
			get;
		}

		TradeExpenseType TradeExpenseType {
			get;
		}

		bool IsTransactionDateTimeDifferent {
			get;
		}

		DateTime TransactionDateTime {
			get;
		}

		bool IsAccountDifferent {
			get;
		}

		Account Account {
			get;
		}

		bool IsCurrencyDifferent {
			get;
		}

		Money Amount {
			get;
		}

		Money AmountInTradeCurrency {
			get;
		}

		Money AmountInAccountCurrency {
			get;
		}

		ICurrencyConversionRate ToTradeCurrencyCurrencyConversionRate {
			get;
		}

		ICurrencyConversionRate ToAccountCurrencyCurrencyConversionRate {
			get;
		}
	}
}
