/*
 * Turns an account's stored records into a flat list of cash movements for the period a time
 * validator accepts. Open trades, close trades, standalone trade expenses, income payouts and
 * plain account transaction records are each filtered, then converted into IAccountTransaction
 * entries that are appended to one shared list. Trade amounts are worked out here in account
 * currency. Openings carry the negated cost of the position plus matching expenses. Closings carry
 * realised profit or loss less matching expenses. The list is grouped by record kind in that fixed
 * order and is never sorted by date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Holds no state of its own; every member is static, so the caller's list is the only thing the
/// steps share.
/// </summary>
public sealed class TransactionBuilder
{
	/// <summary>
	/// Convenience overload that starts from an empty list, so the result holds only this account's
	/// entries for the validator's range.
	/// </summary>
	public static List<IAccountTransaction> BuildTransactions(IBusinessModelState aBusinessModelState, ITimeValidator aTimeValidator, AccountObject aAccountObject)
	{
		var aAccountTransactions = new List<IAccountTransaction>();
		BuildTransactions(aBusinessModelState, aTimeValidator, aAccountObject, aAccountTransactions);
		return aAccountTransactions;
	}

	/// <summary>
	/// Appends to the caller's list without clearing it, so existing entries stay in front. Calling
	/// twice with the same list adds every entry twice. Entries come in five blocks: openings,
	/// closings, expenses, payouts, then plain account transactions.
	/// </summary>
	public static void BuildTransactions(IBusinessModelState aBusinessModelState, ITimeValidator aTimeValidator, AccountObject aAccountObject, List<IAccountTransaction> aAccountTransactions)
	{
		foreach (OpenTradeBaseObject aOpenTradeBaseObject in GetAccountOpenTrades(aAccountObject, aTimeValidator))
		{
			CreateSpecificForOpenTradeBaseObject(aBusinessModelState, aAccountObject, aOpenTradeBaseObject, aAccountTransactions);
		}

		foreach (CloseTradeBaseObject aCloseTradeBaseObject in GetAccountCloseTrades(aAccountObject, aTimeValidator))
		{
			CreateSpecificForCloseTradeBaseObject(aBusinessModelState, aAccountObject, aCloseTradeBaseObject, aAccountTransactions);
		}

		foreach (TradeExpenseObject aTradeExpenseObject in GetAccountTradeExpenses(aAccountObject, aTimeValidator))
		{
			CreateSpecificForTradeExpenseObject(aBusinessModelState, aAccountObject, aTradeExpenseObject, aAccountTransactions);
		}

		foreach (PayoutObject aPayoutObject in GetAccountPayouts(aAccountObject, aTimeValidator))
		{
			CreateSpecificForPayoutObject(aBusinessModelState, aAccountObject, aPayoutObject, aAccountTransactions);
		}

		foreach (AccountTransactionObject aAccountTransactionObject in GetAccountTransactionObjects(aAccountObject, aTimeValidator))
		{
			CreateSpecificForAccountTransactionObject(aBusinessModelState, aAccountTransactionObject, aAccountTransactions);
		}
	}

	/// <summary>
	/// The account's own records dated within the validator's range; pending trades, expenses and
	/// incomes move no cash, so they are left out.
	/// </summary>
	private static IEnumerable<OpenTradeBaseObject> GetAccountOpenTrades(AccountObject aAccountObject, ITimeValidator aTimeValidator)
	{
		// Where is deferred, so the validator is consulted only when the foreach in
		// BuildTransactions enumerates this sequence.
		return aAccountObject.OpenTradeBaseObjects.Where(o => !o.IsPending && aTimeValidator.IsWithinRange(o.TransactionDateTime));
	}

	private static IEnumerable<CloseTradeBaseObject> GetAccountCloseTrades(AccountObject aAccountObject, ITimeValidator aTimeValidator)
	{
		return aAccountObject.CloseTradeBaseObjects.Where(c => !c.IsPending && aTimeValidator.IsWithinRange(c.TransactionDateTime));
	}

	private static IEnumerable<TradeExpenseObject> GetAccountTradeExpenses(AccountObject aAccountObject, ITimeValidator aTimeValidator)
	{
		return aAccountObject.TradeExpenseObjects.Where(e => !e.IsPending && aTimeValidator.IsWithinRange(e.TransactionDateTime));
	}

	private static IEnumerable<PayoutObject> GetAccountPayouts(AccountObject aAccountObject, ITimeValidator aTimeValidator)
	{
		// Payouts are filtered by their income record's pending flag and payment date, since the
		// payout itself carries neither here.
		return aAccountObject.PayoutObjects.Where(p => !p.IncomeBaseObject.IsPending && aTimeValidator.IsWithinRange(p.IncomeBaseObject.IncomePaymentDate));
	}

	private static IEnumerable<AccountTransactionObject> GetAccountTransactionObjects(AccountObject aAccountObject, ITimeValidator aTimeValidator)
	{
		// Plain account transaction records have no pending check; only their date decides.
		return aAccountObject.AccountTransactionObjects.Where(t => aTimeValidator.IsWithinRange(t.TransactionDate));
	}

	private static void CreateSpecificForPayoutObject(IBusinessModelState aBusinessModelState, AccountObject aAccountObject, PayoutObject aPayoutObject, List<IAccountTransaction> aAccountTransactions)
	{
		// Payouts keep their own conversion rate, obtained through the business model cache, so
		// the amount is handed over unconverted.
		var aCurrencyConversionRate = aBusinessModelState.BusinessModelCache.GetOrCreateCurrencyConversionRate(aBusinessModelState, aPayoutObject.CurrencyConversionRateObject);
		string aTransactionComments;
		DateTime aTransactionDateTime;
		// Only dividends and trust distributions are accepted; any other income type throws, which
		// aborts the whole build. Example: quantity 100, symbol ABC, rate 0.5 gives "Dividends for
		// '100 ABC' at rate '0.5'.".
		if (aPayoutObject.IncomeBaseObject is DividendObject)
		{
			aTransactionComments = string.Format("Dividends for '{0} {1}' at rate '{2}'.", aPayoutObject.IncomeBaseObject.Quantity, aPayoutObject.IncomeBaseObject.StockTickerObject.Symbol, aPayoutObject.IncomeBaseObject.RatePerUnit);
			aTransactionDateTime = aPayoutObject.IncomeBaseObject.IncomePaymentDate;
		}
		else if (aPayoutObject.IncomeBaseObject is TrustDistributionObject)
		{
			aTransactionComments = string.Format("Trust Distributions for '{0} {1}' at rate '{2}'.", aPayoutObject.IncomeBaseObject.Quantity, aPayoutObject.IncomeBaseObject.StockTickerObject.Symbol, aPayoutObject.IncomeBaseObject.RatePerUnit);
			aTransactionDateTime = aPayoutObject.IncomeBaseObject.IncomePaymentDate;
		}
		else
		{
			throw new Exception(string.Format("{0}: PayoutObject income type '{1}' is not supported.", aPayoutObject, aPayoutObject.IncomeBaseObject.GetType()));
		}

		// The payout amount is used as stored, so an income shows as a positive cash movement
		// under the "Payout" category.
		IAccountTransaction aAccountTransaction = new AccountTransaction2(aBusinessModelState, aPayoutObject.TypeSafePayoutObjectID.Oid, aAccountObject, aTransactionDateTime, aCurrencyConversionRate, aPayoutObject.Amount, "Payout", aTransactionComments);
		aAccountTransactions.Add(aAccountTransaction);
	}

	private static void CreateSpecificForAccountTransactionObject(IBusinessModelState aBusinessModelState, AccountTransactionObject aAccountTransactionObject, List<IAccountTransaction> aAccountTransactions)
	{
		// The stored record already names its account and amount, so no account or rate is passed
		// in.
		AccountTransaction anIAccountTransaction = new AccountTransaction(aBusinessModelState, aAccountTransactionObject);
		aAccountTransactions.Add(anIAccountTransaction);
	}

	private static void CreateSpecificForOpenTradeBaseObject(IBusinessModelState aBusinessModelState, AccountObject aAccountObject, OpenTradeBaseObject aOpenTradeBaseObject, List<IAccountTransaction> aAccountTransactions)
	{
		// An identity rate from account currency to itself at 1 is used because
		// CalculateOpenTradeBaseObjectsAmount already returns an account-currency amount; a real
		// rate here would convert it twice.
		ICurrencyConversionRate aCurrencyConversionRate = new CustomCurrencyConversionRate(aBusinessModelState, aAccountObject.CurrencyObject, 1, aAccountObject.CurrencyObject);
		// Negated because opening a position takes cash out. A position value of 1000 at rate 1
		// with 20 of matching expenses gives -1020.
		decimal anAmount = -CalculateOpenTradeBaseObjectsAmount(aOpenTradeBaseObject);
		string aTransactionComments = string.Format("Opening '{0} {1}' '{2}' at price '{3}'.", EnumDisplayCache.GetEnumDisplay(aOpenTradeBaseObject.PositionType).Display.ToLower(), EnumDisplayCache.GetEnumDisplay(aOpenTradeBaseObject.InstrumentType).Display.ToLower(), aOpenTradeBaseObject.OriginalOpenTradeQuantityObject.Quantity, aOpenTradeBaseObject.TickerBaseObject.Symbol, aOpenTradeBaseObject.OriginalOpenTradeQuantityObject.Price);
		IAccountTransaction anIAccountTransaction = new AccountTransaction2(aBusinessModelState, aOpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID.Oid, aAccountObject, aOpenTradeBaseObject.TransactionDateTime, aCurrencyConversionRate, anAmount, "Trade", aTransactionComments);
		aAccountTransactions.Add(anIAccountTransaction);
	}

	private static void CreateSpecificForCloseTradeBaseObject(IBusinessModelState aBusinessModelState, AccountObject aAccountObject, CloseTradeBaseObject aCloseTradeBaseObject, List<IAccountTransaction> aAccountTransactions)
	{
		ICurrencyConversionRate aCurrencyConversionRate = new CustomCurrencyConversionRate(aBusinessModelState, aAccountObject.CurrencyObject, 1, aAccountObject.CurrencyObject);
		// Not negated: the close amount is already net profit or loss, so a gain is positive and a
		// loss negative.
		decimal anAmount = CalculateCloseTradeBaseObjectsAmount(aCloseTradeBaseObject);
		string aTransactionComments = string.Format("Closing '{0} {1}' '{2}' at price '{3}'.", EnumDisplayCache.GetEnumDisplay(aCloseTradeBaseObject.FirstOpenTradeBaseObject.PositionType).Display.ToLower(), EnumDisplayCache.GetEnumDisplay(aCloseTradeBaseObject.InstrumentType).Display.ToLower(), aCloseTradeBaseObject.QuantityWithPendingExcluded, aCloseTradeBaseObject.TickerBaseObject.Symbol, aCloseTradeBaseObject.Price);
		IAccountTransaction anIAccountTransaction = new AccountTransaction2(aBusinessModelState, aCloseTradeBaseObject.TypeSafeCloseTradeBaseObjectID.Oid, aAccountObject, aCloseTradeBaseObject.TransactionDateTime, aCurrencyConversionRate, anAmount, "Trade", aTransactionComments);
		aAccountTransactions.Add(anIAccountTransaction);
	}

	private static void CreateSpecificForTradeExpenseObject(IBusinessModelState aBusinessModelState, AccountObject aAccountObject, TradeExpenseObject aTradeExpenseObject, List<IAccountTransaction> aAccountTransactions)
	{
		ICurrencyConversionRate aCurrencyConversionRate;
		decimal anAmount;
		// Expenses reach account currency in one of two ways. Either the stored account rate is
		// passed on with the raw amount, or both stored rates are applied here and an identity
		// rate is used. Example for the second path: amount 10, to-trade rate 1.5, to-account rate
		// 0.8 gives 12.
		if (!aTradeExpenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate)
		{
			aCurrencyConversionRate = new CurrencyConversionRateModel(aBusinessModelState, aTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject);
			anAmount = aTradeExpenseObject.Amount;
		}
		else
		{
			aCurrencyConversionRate = new CustomCurrencyConversionRate(aBusinessModelState, aAccountObject.CurrencyObject, 1, aAccountObject.CurrencyObject);
			anAmount = aTradeExpenseObject.Amount * aTradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate * aTradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate;
		}

		IAccountTransaction anIAccountTransaction = new AccountTransaction2(aBusinessModelState, aTradeExpenseObject.TypeSafeTradeExpenseObjectID.Oid, aAccountObject, aTradeExpenseObject.TransactionDateTime, aCurrencyConversionRate, anAmount, "Trade", "Trade Expenses");
		aAccountTransactions.Add(anIAccountTransaction);
	}

	/// <summary>
	/// Dispatches on the runtime type of the close trade. Share trades use their own overload; the
	/// three margin kinds share the generic one, with the matching
	/// TradeValueCalculator.CalculateValue overload chosen by the open trade type. Any other type
	/// throws.
	/// </summary>
	private static decimal CalculateCloseTradeBaseObjectsAmount(CloseTradeBaseObject aCloseTradeBaseObject)
	{
		if (aCloseTradeBaseObject is CloseShareTradeObject)
			return CalculateCloseTradeBaseObjectsAmount((CloseShareTradeObject)aCloseTradeBaseObject);
		if (aCloseTradeBaseObject is CloseShareMarginTradeObject)
			return CalculateCloseTradeBaseObjectsAmount<CloseShareMarginTradeObject, OpenShareMarginTradeObject>((CloseShareMarginTradeObject)aCloseTradeBaseObject, TradeValueCalculator.CalculateValue);
		if (aCloseTradeBaseObject is CloseFuturesTradeObject)
			return CalculateCloseTradeBaseObjectsAmount<CloseFuturesTradeObject, OpenFuturesTradeObject>((CloseFuturesTradeObject)aCloseTradeBaseObject, TradeValueCalculator.CalculateValue);
		if (aCloseTradeBaseObject is CloseForexTradeObject)
			return CalculateCloseTradeBaseObjectsAmount<CloseForexTradeObject, OpenForexTradeObject>((CloseForexTradeObject)aCloseTradeBaseObject, TradeValueCalculator.CalculateValue);
		throw new Exception(string.Format("CalculateCloseTradeBaseObjectsAmount: this '{0}' not supported.", aCloseTradeBaseObject.GetType()));
	}

	/// <summary>
	/// Sums the realised result of each quantity slice this close takes from an open trade, each
	/// side converted at its own trade's rate. Long: close value × close rate − open value × open
	/// rate; short is the reverse. Example: long slice opened at value 1000 and closed at value
	/// 1200, both at rate 1, gives +200.
	/// </summary>
	private static decimal CalculateCloseTradeBaseObjectsAmount(CloseShareTradeObject aCloseShareTradeObject)
	{
		decimal anAmountToReturn = 0;
		foreach (var aCloseTradeQuantityObject in aCloseShareTradeObject.CloseTradeQuantityObjects)
		{
			// Throws InvalidCastException if a slice links to an open trade that is not a share
			// trade.
			OpenShareTradeObject aOpenShareTradeObject = (OpenShareTradeObject)aCloseTradeQuantityObject.OpenTradeQuantityObject.OpenTradeBaseObject;
			// Both values use the slice's closed quantity rather than the original opened
			// quantity, so a partial close counts only its part. Both values are computed against
			// the open trade.
			decimal anOpenTradeGrossExposureAmount = TradeValueCalculator.CalculateValue(aOpenShareTradeObject, aCloseTradeQuantityObject.OpenTradeQuantityObject.Price, aCloseTradeQuantityObject.Quantity);
			decimal aCloseTradeGrossExposureAmount = TradeValueCalculator.CalculateValue(aOpenShareTradeObject, aCloseShareTradeObject.Price, aCloseTradeQuantityObject.Quantity);
			if (aOpenShareTradeObject.PositionType == PositionType.Long)
			{
				anAmountToReturn += aCloseTradeGrossExposureAmount * aCloseShareTradeObject.CurrencyConversionRateObject.ConversionRate - anOpenTradeGrossExposureAmount * aOpenShareTradeObject.CurrencyConversionRateObject.ConversionRate;
			}
			else if (aOpenShareTradeObject.PositionType == PositionType.Short)
			{
				anAmountToReturn += anOpenTradeGrossExposureAmount * aOpenShareTradeObject.CurrencyConversionRateObject.ConversionRate - aCloseTradeGrossExposureAmount * aCloseShareTradeObject.CurrencyConversionRateObject.ConversionRate;
			}
			else
			{
				throw new InvalidEnumException(aOpenShareTradeObject.PositionType, "'{0}' not expected.");
			}
		}

		// Only expenses dated with the trade, not pending, and either not flagged as another
		// account or belonging to this trade's account count. Their total is subtracted from the
		// profit or loss.
		decimal anAmountFromExpensesToReturn = CalculateTradeExpensObjectsAmount(aCloseShareTradeObject.TradeExpenseObjects.Where(so => !so.IsTransactionDateTimeDifferent).Where(so => !so.IsPending).Where(so => !so.IsAccountDifferent || so.AccountObject == aCloseShareTradeObject.AccountObject));
		return anAmountToReturn - anAmountFromExpensesToReturn;
	}

	/// <summary>
	/// Same slice-by-slice profit or loss as the share overload, but for margin, futures and forex
	/// trades. getValue supplies the type-specific value calculation.
	/// </summary>
	private static decimal CalculateCloseTradeBaseObjectsAmount<CloseTradeT, OpenTradeT>(CloseTradeT aCloseTradeT, Func<OpenTradeT, decimal, decimal, decimal> getValue)
		where CloseTradeT : CloseMarginTradeBaseObject
		where OpenTradeT : OpenMarginTradeBaseObject
	{
		decimal anAmountToReturn = 0;
		foreach (var aCloseTradeQuantityObject in aCloseTradeT.CloseTradeQuantityObjects)
		{
			// The cast throws if a slice links to an open trade of a different kind than
			// OpenTradeT.
			OpenTradeT aOpenTradeT = (OpenTradeT)aCloseTradeQuantityObject.OpenTradeQuantityObject.OpenTradeBaseObject;
			decimal anOpenTradeGrossExposureAmount = getValue(aOpenTradeT, aCloseTradeQuantityObject.OpenTradeQuantityObject.Price, aCloseTradeQuantityObject.Quantity);
			decimal aCloseTradeGrossExposureAmount = getValue(aOpenTradeT, aCloseTradeT.Price, aCloseTradeQuantityObject.Quantity);
			if (aOpenTradeT.PositionType == PositionType.Long)
			{
				anAmountToReturn += aCloseTradeGrossExposureAmount * aCloseTradeT.CurrencyConversionRateObject.ConversionRate - anOpenTradeGrossExposureAmount * aOpenTradeT.CurrencyConversionRateObject.ConversionRate;
			}
			else if (aOpenTradeT.PositionType == PositionType.Short)
			{
				anAmountToReturn += anOpenTradeGrossExposureAmount * aOpenTradeT.CurrencyConversionRateObject.ConversionRate - aCloseTradeGrossExposureAmount * aCloseTradeT.CurrencyConversionRateObject.ConversionRate;
			}
			else
			{
				throw new InvalidEnumException(aOpenTradeT.PositionType, "'{0}' not expected.");
			}
		}

		decimal anAmountFromExpensesToReturn = CalculateTradeExpensObjectsAmount(aCloseTradeT.TradeExpenseObjects.Where(so => !so.IsTransactionDateTimeDifferent).Where(so => !so.IsPending).Where(so => !so.IsAccountDifferent || so.AccountObject == aCloseTradeT.AccountObject));
		return anAmountToReturn - anAmountFromExpensesToReturn;
	}

	/// <summary>
	/// Dispatch mirrors the close side; the returned amount is a positive cost, and the caller
	/// negates it.
	/// </summary>
	private static decimal CalculateOpenTradeBaseObjectsAmount(OpenTradeBaseObject aOpenTradeBaseObject)
	{
		if (aOpenTradeBaseObject is OpenShareTradeObject)
			return CalculateOpenTradeBaseObjectsAmount((OpenShareTradeObject)aOpenTradeBaseObject);
		if (aOpenTradeBaseObject is OpenShareMarginTradeObject)
			return CalculateOpenTradeBaseObjectsAmount<OpenShareMarginTradeObject>((OpenShareMarginTradeObject)aOpenTradeBaseObject, TradeValueCalculator.CalculateValue);
		if (aOpenTradeBaseObject is OpenFuturesTradeObject)
			return CalculateOpenTradeBaseObjectsAmount<OpenFuturesTradeObject>((OpenFuturesTradeObject)aOpenTradeBaseObject, TradeValueCalculator.CalculateValue);
		if (aOpenTradeBaseObject is OpenForexTradeObject)
			return CalculateOpenTradeBaseObjectsAmount<OpenForexTradeObject>((OpenForexTradeObject)aOpenTradeBaseObject, TradeValueCalculator.CalculateValue);
		throw new Exception(string.Format("CalculateOpenTradeBaseObjectsAmount: this '{0}' not supported.", aOpenTradeBaseObject.GetType()));
	}

	private static decimal CalculateOpenTradeBaseObjectsAmount(OpenShareTradeObject aOpenShareTradeObject)
	{
		// Uses the original quantity and price rather than what remains open, so later partial
		// closes do not change the opening cost.
		decimal anAmountToReturn = TradeValueCalculator.CalculateValue(aOpenShareTradeObject, aOpenShareTradeObject.OriginalOpenTradeQuantityObject.Price, aOpenShareTradeObject.OriginalOpenTradeQuantityObject.Quantity) * aOpenShareTradeObject.CurrencyConversionRateObject.ConversionRate;

		decimal anAmountFromExpensesToReturn = CalculateTradeExpensObjectsAmount(aOpenShareTradeObject.TradeExpenseObjects.Where(so => !so.IsTransactionDateTimeDifferent).Where(so => !so.IsPending).Where(so => !so.IsAccountDifferent || so.AccountObject == aOpenShareTradeObject.AccountObject));
		// Expenses are added because they raise the cost of opening; the caller's negation turns
		// the total into an outflow.
		return anAmountToReturn + anAmountFromExpensesToReturn;
	}

	/// <summary>
	/// For margin trades the cash tied up is the margin, not the full exposure.
	/// </summary>
	private static decimal CalculateOpenTradeBaseObjectsAmount<T>(T aT, Func<T, decimal, decimal, decimal> getValue)
		where T : OpenMarginTradeBaseObject
	{
		decimal aFixedValue;
		// Fixed margin charges a set amount per contract: 5 contracts × 200 gives 1000. Otherwise
		// the position value is scaled: value 10000 × 0.1 gives 1000.
		if (aT.IsFixedMargin)
			aFixedValue = aT.OriginalOpenTradeQuantityObject.Quantity * aT.LeverageOrMarginPerContract;
		else
			aFixedValue = getValue(aT, aT.OriginalOpenTradeQuantityObject.Price, aT.OriginalOpenTradeQuantityObject.Quantity) * aT.LeverageOrMarginPerContract;

		decimal anAmountToReturn = aFixedValue * aT.CurrencyConversionRateObject.ConversionRate;
		// Same expense filter as the other trade calculations, so an expense counts toward its
		// trade only when dated with it, not pending and on the same account.
		decimal anAmountFromExpensesToReturn = CalculateTradeExpensObjectsAmount(aT.TradeExpenseObjects.Where(so => !so.IsTransactionDateTimeDifferent).Where(so => !so.IsPending).Where(so => !so.IsAccountDifferent || so.AccountObject == aT.AccountObject));
		return anAmountToReturn + anAmountFromExpensesToReturn;
	}

	private static decimal CalculateTradeExpensObjectsAmount(IEnumerable<TradeExpenseObject> aTradeExpensObjects)
	{
		// Sum over an empty sequence gives 0, so a trade with no matching expenses adds nothing.
		return aTradeExpensObjects.Sum(by => CalculateTradeExpensObjectsAmount(by));
	}

	private static decimal CalculateTradeExpensObjectsAmount(TradeExpenseObject aTradeExpensObject)
	{
		// Matches the two conversion paths in CreateSpecificForTradeExpenseObject. Here both
		// return an account-currency amount, because the caller folds the result into an already
		// converted trade amount.
		if (aTradeExpensObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate)
		{
			return aTradeExpensObject.Amount * aTradeExpensObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate * aTradeExpensObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate;
		}
		else
		{
			return aTradeExpensObject.Amount * aTradeExpensObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate;
		}
	}
}
