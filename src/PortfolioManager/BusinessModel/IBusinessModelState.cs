/*
 * Read-only access to shared state: session, cache, currency converter, quote options, trade
 * filter and date range.
 */
namespace PortfolioManager.BusinessModel {
	public interface IBusinessModelState {
		ViewContext2 PortfolioManagerState {
			get;
		}

		LazyDataContext Session {
			get;
		}

		BusinessModelCache2 BusinessModelCache {
			get;
		}

		ICurrencyConverter CurrencyConverter {
			get;
		}

		ITickerQuotesOptions Options {
			get;
		}

		TradeFilter TradeFilterList {
			get;
		}

		DateRange DataRange {
			get;
		}
	}
}
