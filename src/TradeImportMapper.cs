/*
 * Converts imported intermediate open and close trades into final trade objects by testing the
 * runtime intermediate type and handing it to a matching fill routine for shares, share margin,
 * futures or forex. Each fill routine first resolves the market and ticker through the database
 * context and records a mapping error on the final trade when a lookup fails, rather than
 * throwing. It then copies account, position, date, price, quantity, conversion rate, trading
 * notes and expenses from the session and the intermediate trade. Ticker resolution must run
 * before the base fill, because expenses copy the source currency that resolution sets. Open
 * trades also receive trade groups and the brokerage formula from the session, and open margin
 * trades their margin settings.
 */
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using FinalTrade = PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using IntermediateTrade = PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

public sealed class TradeImportMapper
{
    /// <summary>
    /// The type tests run in order and the first match wins, so order only matters if one
    /// intermediate type derives from another. A null argument fails every test and then throws
    /// NullReferenceException at GetType.
    /// </summary>
    public static FinalTrade.OpenTradeBase MapOpenTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenTradeBase tradeIntermediate, AccountTradeContext session)
    {
        if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareTrade td1)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareTrade();
            FillOpenShareTrade(dbContext, td1, tradeFinal, session);
            return tradeFinal;
        }
        else if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareMarginTrade td2)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareMarginTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareMarginTrade();
            FillOpenShareMarginTrade(dbContext, td2, tradeFinal, session);
            return tradeFinal;
        }
        else if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenFuturesTrade td3)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenFuturesTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenFuturesTrade();
            FillOpenFuturesTrade(dbContext, td3, tradeFinal, session);
            return tradeFinal;
        }
        else if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenForexTrade td4)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenForexTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenForexTrade();
            FillOpenForexTrade(dbContext, td4, tradeFinal, session);
            return tradeFinal;
        }
        else
            throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997494015), tradeIntermediate.GetType()));
    }

    /// <summary>
    /// Adds the session-level data that only open trades carry, then the shared base fields.
    /// </summary>
    private static void FillOpenTradeBase(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenTradeBase td1, FinalTrade.OpenTradeBase tradeFinal, AccountTradeContext session)
    {
        // Copying into a new list means additions to the final trade's list leave the session's
        // collection unchanged, though the group objects themselves are shared.
        tradeFinal.TradeGroupObjects = new List<TradeGroupObject>(session.GetTradeGroups());
        tradeFinal.BrokerageFormulaObject = session.GetBrokerageFormula();
        // Trade Base
        FillTradeBase(td1, tradeFinal, session);
    }

    /// <summary>
    /// Ticker resolution comes first so that the source currency is set before FillTradeBase copies
    /// it into each expense.
    /// </summary>
    private static void FillOpenShareTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareTrade b, AccountTradeContext session)
    {
        FillTradeBaseForObjectMapping(dbContext, a, b);
        FillOpenTradeBase(a, b, session);
    }

    /// <summary>
    /// Margin settings are copied after the open base fill.
    /// </summary>
    private static void FillOpenMarginTradeBase(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenMarginTradeBase a, FinalTrade.OpenMarginTradeBase b, AccountTradeContext session)
    {
        FillOpenTradeBase(a, b, session);
        b.IsFixedMargin = a.IsFixedMargin;
        b.LeverageOrMarginPerContract = a.LeverageOrMarginPerContract;
    }

    private static void FillOpenShareMarginTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareMarginTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareMarginTrade b, AccountTradeContext session)
    {
        FillTradeBaseForObjectMapping(dbContext, a, b);
        FillOpenMarginTradeBase(a, b, session);
    }

    /// <summary>
    /// Futures use the futures ticker lookup and, beyond the margin fields, copy tick size and tick
    /// value.
    /// </summary>
    private static void FillOpenFuturesTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenFuturesTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenFuturesTrade b, AccountTradeContext session)
    {
        FillFuturesTradeBaseForObjectMapping(dbContext, a, b);
        FillOpenMarginTradeBase(a, b, session);
        b.TickSize = a.TickSize;
        b.TickValue = a.TickValue;
    }

    /// <summary>
    /// Forex uses the FX market lookup and, beyond the margin fields, copies the lot size.
    /// </summary>
    private static void FillOpenForexTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenForexTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenForexTrade b, AccountTradeContext session)
    {
        FillForexTradeBaseForObjectMapping(dbContext, a, b);
        FillOpenMarginTradeBase(a, b, session);
        b.LotSize = a.LotSize;
    }

    /// <summary>
    /// Completes the TradeFinal with data from the TradeIntermediate.
    /// </summary>
    private static void FillTradeBase(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase a, FinalTrade.TradeBase b, AccountTradeContext session)
    {
        // The account comes from the session, not the import, and its currency becomes the
        // conversion target below.
        b.AccountObject = session.GetAccount();
        b.PositionType = a.PositionType;
        b.TransactionDateTime = a.TransactionDateTime;
        b.Price = a.Price;
        b.Quantity = a.Quantity;
        // If the session account has no currency object, the target stays null and expenses
        // inherit that null.
        b.CurrencyConversionRate.TargetCurrencyObject = b.AccountObject.CurrencyObject;
        // A missing imported rate defaults to 1, e.g. a trade with no rate stores 1 rather than
        // leaving the value unset.
        if (a.CurrencyConversionRate.HasValue)
            b.CurrencyConversionRate.ConversionRate = a.CurrencyConversionRate.Value;
        else
            b.CurrencyConversionRate.ConversionRate = 1;

        // Notes and expenses run last because they read TransactionDateTime and the conversion
        // currencies assigned above.
        FillTradeBaseForTradingNotes(a, b);
        FillTradeBaseForTradeExpenses(a, b);
    }

    /// <summary>
    /// Resolves a share ticker in the ordinary market named by the import. An unknown market
    /// records an error and leaves TickerBaseObject and the source currency untouched.
    /// </summary>
    private static void FillTradeBaseForObjectMapping(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase b)
    {
        // Ticker
        if (MarketObjectCache.TryGetMarketByNameAndType(dbContext.GetSessionProvider().GetUnitOfWork(), false, a.Market, MarketType.Ordinary, out MarketObject marketOrdinary))
        {
            // The search accepts a ticker of any type, so a symbol that already exists as another
            // ticker kind is found here and rejected by the type test below.
            if (!TickerRepository.TryFindTickerInMarket<TickerBaseObject>(true, marketOrdinary, a.Symbol, out TickerBaseObject tbo))
            {
                // A symbol missing from the market yields a new stock ticker with only market and
                // symbol set, so its currency is whatever the new object starts with.
                tbo = dbContext.GetTickerRepository().GetTickers().CreateObject<StockTickerObject>();
                tbo.MarketObject = marketOrdinary;
                tbo.Symbol = a.Symbol;
            }

            // Only a stock ticker is accepted; for example an existing futures ticker with the
            // same symbol produces a mapping error instead of a ticker assignment.
            if (tbo is StockTickerObject sto)
            {
                b.TickerBaseObject = sto;
                b.CurrencyConversionRate.SourceCurrencyObject = sto.CurrencyObject;
            }
            else
                b.MappingErrors.AddError(StringResolver.GetString(-997493858), new Failure(string.Format(StringResolver.GetString(-997493876), a.Symbol)));
        }
        else
            b.MappingErrors.AddError(StringResolver.GetString(-997493858), new Failure(string.Format(StringResolver.GetString(-997494702), a.Market)));
    }

    /// <summary>
    /// Same flow as the share lookup, but it creates and accepts only futures tickers, still
    /// searching the ordinary market.
    /// </summary>
    private static void FillFuturesTradeBaseForObjectMapping(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase b)
    {
        // Ticker
        if (MarketObjectCache.TryGetMarketByNameAndType(dbContext.GetSessionProvider().GetUnitOfWork(), false, a.Market, MarketType.Ordinary, out MarketObject marketOrdinary))
        {
            if (!TickerRepository.TryFindTickerInMarket<TickerBaseObject>(true, marketOrdinary, a.Symbol, out TickerBaseObject tbo))
            {
                tbo = dbContext.GetTickerRepository().GetTickers().CreateObject<FuturesTickerObject>();
                tbo.MarketObject = marketOrdinary;
                tbo.Symbol = a.Symbol;
            }

            // An existing non-futures ticker with this symbol becomes a mapping error.
            if (tbo is FuturesTickerObject fto)
            {
                b.TickerBaseObject = fto;
                b.CurrencyConversionRate.SourceCurrencyObject = fto.CurrencyObject;
            }
            else
                b.MappingErrors.AddError(StringResolver.GetString(-997493858), new Failure(string.Format(StringResolver.GetString(-997494748), a.Symbol)));
        }
        else
            b.MappingErrors.AddError(StringResolver.GetString(-997493858), new Failure(string.Format(StringResolver.GetString(-997494702), a.Market)));
    }

    /// <summary>
    /// Searches the FX market for a currency pair only, and unlike the share and futures lookups
    /// creates no ticker when the symbol is absent.
    /// </summary>
    private static void FillForexTradeBaseForObjectMapping(LazyDataContext dbContext, IntermediateTrade.TradeBase a, FinalTrade.TradeBase b)
    {
        // Ticker
        if (MarketObjectCache.TryGetMarketByNameAndType(dbContext.GetSessionProvider().GetUnitOfWork(), false, a.Market, MarketType.FX, out MarketObject marketFx))
        {
            // A missing pair records a mapping error, leaving the trade without a ticker or source
            // currency.
            if (TickerRepository.TryFindTickerInMarket<CurrencyPairTickerObject>(true, marketFx, a.Symbol, out CurrencyPairTickerObject cpt))
            {
                b.TickerBaseObject = cpt;
                b.CurrencyConversionRate.SourceCurrencyObject = cpt.CurrencyObject;
            }
            else
                b.MappingErrors.AddError(StringResolver.GetString(-997493858), new Failure(string.Format(StringResolver.GetString(-997494548), a.Symbol)));
        }
        else
            b.MappingErrors.AddError(StringResolver.GetString(-997493858), new Failure(string.Format(StringResolver.GetString(-997494596), a.Market)));
    }

    /// <summary>
    /// Produces one final expense per intermediate expense, in source order, appended to whatever
    /// the final trade already holds.
    /// </summary>
    private static void FillTradeBaseForTradeExpenses(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase a, FinalTrade.TradeBase b)
    {
        // TradeExpenses
        foreach (var te in a.TradeExpenses)
        {
            FinalTrade.TradeExpense te2 = new FinalTrade.TradeExpense();
            FillTradeExpense(te, te2, b);

            b.TradeExpenses.Add(te2);
        }
    }

    /// <summary>
    /// Expenses inherit date and currency from the parent trade and start with both conversion
    /// rates at 1, flagged as not differing and not available.
    /// </summary>
    private static void FillTradeExpense(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeExpense a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeExpense b, PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase o)
    {
        b.TradeExpenseType = a.TradeExpenseType;
        // The display text of the expense type becomes the name, so renaming an enum display
        // changes imported expense names.
        b.Name = EnumDisplayCache.GetEnumDisplay(a.TradeExpenseType).Display;
        b.Amount = a.Amount;
        b.IsTransactionDateTimeDifferent = false;
        b.TransactionDateTime = o.TransactionDateTime;
        b.IsCurrencyDifferent = false;
        // If ticker resolution failed, this currency is whatever the trade held before resolution.
        b.CurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        b.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
        // For example, a trade in a USD ticker on a EUR account gives a USD to EUR rate of 1
        // marked unavailable, to be supplied later.
        b.ToAccountCurrencyCurrencyConversionRate.SourceCurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        b.ToAccountCurrencyCurrencyConversionRate.TargetCurrencyObject = o.CurrencyConversionRate.TargetCurrencyObject;
        b.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
        b.ToAccountCurrencyCurrencyConversionRate.ConversionRate = 1;
        b.IsToTradeCurrencyCurrencyConversionRateAvailable = false;
        // Source and target are both the trade currency, so the rate of 1 here is an identity.
        b.ToTradeCurrencyCurrencyConversionRate.SourceCurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        b.ToTradeCurrencyCurrencyConversionRate.TargetCurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        b.ToTradeCurrencyCurrencyConversionRate.ConversionRate = 1;
    }

    /// <summary>
    /// Produces one final note per intermediate note, in source order.
    /// </summary>
    private static void FillTradeBaseForTradingNotes(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase a, FinalTrade.TradeBase b)
    {
        // TradingNotes
        foreach (var tn in a.TradingNotes)
        {
            FinalTrade.TradingNote tn2 = new FinalTrade.TradingNote();
            FillTradingNote(tn, tn2, b);

            b.TradingNotes.Add(tn2);
        }
    }

    /// <summary>
    /// Only the text comes from the import; title and type are fixed and the timestamp is the
    /// trade's transaction time.
    /// </summary>
    private static void FillTradingNote(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradingNote a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradingNote b, PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase o)
    {
        b.Title = "Imported Trading Note";
        b.DateTime = o.TransactionDateTime;
        b.TradingNoteType = PortfolioManager.DatabaseModel.TradingNote.TradingNoteType.Other;
        b.Text = a.Text;
    }

    /// <summary>
    /// Mirrors MapOpenTrade for closing trades, with the same ordered type tests and the same
    /// exception for an unknown type or null at GetType.
    /// </summary>
    public static FinalTrade.CloseTradeBase MapCloseTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseTradeBase tradeIntermediate, AccountTradeContext session)
    {
        if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareTrade td1)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareTrade();
            FillCloseShareTrade(dbContext, td1, tradeFinal, session);
            return tradeFinal;
        }
        else if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareMarginTrade td2)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareMarginTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareMarginTrade();
            FillCloseShareMarginTrade(dbContext, td2, tradeFinal, session);
            return tradeFinal;
        }
        else if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseFuturesTrade td3)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseFuturesTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseFuturesTrade();
            FillCloseFuturesTrade(dbContext, td3, tradeFinal, session);
            return tradeFinal;
        }
        else if (tradeIntermediate is PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseForexTrade td4)
        {
            PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseForexTrade tradeFinal
                = new PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseForexTrade();
            FillCloseForexTrade(dbContext, td4, tradeFinal, session);
            return tradeFinal;
        }
        else
            throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997493771), tradeIntermediate.GetType()));
    }

    /// <summary>
    /// Closing trades get no trade groups or brokerage formula, only the shared base fields.
    /// </summary>
    private static void FillCloseTradeBase(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseTradeBase a, FinalTrade.CloseTradeBase b, AccountTradeContext session)
    {
        // TradeBase
        FillTradeBase(a, b, session);
    }

    /// <summary>
    /// Ticker resolution again precedes the base fill so expenses receive the source currency.
    /// </summary>
    private static void FillCloseShareTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareTrade b, AccountTradeContext session)
    {
        // Ticker
        FillTradeBaseForObjectMapping(dbContext, a, b);
        // CloseTradeBase
        FillCloseTradeBase(a, b, session);
    }

    /// <summary>
    /// No margin settings are copied for closing trades, so this only forwards to the close base
    /// fill.
    /// </summary>
    private static void FillCloseMarginTradeBase(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseMarginTradeBase a, FinalTrade.CloseMarginTradeBase b, AccountTradeContext session)
    {
        // CloseTradeBase
        FillCloseTradeBase(a, b, session);
    }

    private static void FillCloseShareMarginTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareMarginTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareMarginTrade b, AccountTradeContext session)
    {
        FillTradeBaseForObjectMapping(dbContext, a, b);
        FillCloseMarginTradeBase(a, b, session);
    }

    /// <summary>
    /// Lot size is not copied for closing forex trades, unlike the opening case.
    /// </summary>
    private static void FillCloseForexTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseForexTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseForexTrade b, AccountTradeContext session)
    {
        FillForexTradeBaseForObjectMapping(dbContext, a, b);
        FillCloseMarginTradeBase(a, b, session);
    }

    /// <summary>
    /// Tick size and tick value are not copied for closing futures trades, unlike the opening case.
    /// </summary>
    private static void FillCloseFuturesTrade(LazyDataContext dbContext, PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseFuturesTrade a, PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseFuturesTrade b, AccountTradeContext session)
    {
        FillFuturesTradeBaseForObjectMapping(dbContext, a, b);
        FillCloseMarginTradeBase(a, b, session);
    }
}
