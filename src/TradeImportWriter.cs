using System;
using System.Collections.Generic;
using System.Linq;

using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public sealed class TradeImportWriter
{
    public static void ImportTrades(LazyDataContext a, CloseTradeAssignmentStrategyType ctas, IEnumerable<OpenTradeBase> nOtbs, IEnumerable<CloseTradeBase> nCtbs)
    {
        var oOtbs = OpenTradeQueryBuilder.CreateOpenTradeCriteria<OpenTradeBaseObject>(a.UserObject, a.GetOpenTradeQueryBuilder().GetAllOpenTrades());
        var oCtbs = CloseTradesRepository.CreateTradeSelection<CloseTradeBaseObject>(a.UserObject, a.GetCloseTradesRepository().GetCloseTrades());

        // Paired trades are written first, so their closes already reduce open quantities before
        // unpaired close trades are matched against open positions.
        ProcessPaired(a, oOtbs, oCtbs, nOtbs);
        ProcessUnpaired(a, oCtbs, ctas, nCtbs);
    }

    private static void ProcessPaired(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> o, ChangeLogWriter<CloseTradeBaseObject> c, IEnumerable<OpenTradeBase> n)
    {
        foreach (var i in n)
        {
            if (i is OpenShareTrade t)
            {
                var tbo = a.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenShareTradeObject>();
                Create(a, o, t, tbo);

                // Each closing trade is stored with the exact quantity given by the import, with
                // no check against the open quantity.
                foreach (var cPc in i.CloseTradeQuantities)
                {
                    // The cast requires every close trade paired with a share trade to be a share
                    // close trade; any other type throws an InvalidCastException.
                    var ct = (CloseShareTrade)cPc.CloseTradeBase;
                    var cto = CloseTradesRepository.CreateCloseShareTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                    Create(a, c, ct, cto);

                    var cPcbo = new CloseTradeQuantityObject(a.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = tbo.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = cto,
                        Quantity = cPc.Quantity,
                    };

                    // Sell quantities are applied per close trade, right after its single quantity
                    // link is created.
                    CloseTradesRepository.ApplySellQuantities(cto);
                }
            }
            else if (i is OpenShareMarginTrade ot)
            {
                var tbo = a.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenShareMarginTradeObject>();
                Create(a, o, ot, tbo);

                foreach (var cPc in i.CloseTradeQuantities)
                {
                    var ct = (CloseShareMarginTrade)cPc.CloseTradeBase;
                    var cto = CloseTradesRepository.CreateCloseShareMarginTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                    Create(a, c, ct, cto);

                    var cPcbo = new CloseTradeQuantityObject(a.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = tbo.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = cto,
                        Quantity = cPc.Quantity,
                    };

                    CloseTradesRepository.ApplySellQuantities(cto);
                }
            }
            else if (i is OpenFuturesTrade fot)
            {
                var tbo = a.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenFuturesTradeObject>();
                Create(a, o, fot, tbo);

                foreach (var cPc in i.CloseTradeQuantities)
                {
                    var ct = (CloseFuturesTrade)cPc.CloseTradeBase;
                    var cto = CloseTradesRepository.CreateCloseFuturesTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                    Create(a, c, ct, cto);

                    var cPcbo = new CloseTradeQuantityObject(a.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = tbo.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = cto,
                        Quantity = cPc.Quantity,
                    };

                    CloseTradesRepository.ApplySellQuantities(cto);
                }
            }
            else if (i is OpenForexTrade fxot)
            {
                var tbo = a.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenForexTradeObject>();
                Create(a, o, fxot, tbo);

                foreach (var cPc in i.CloseTradeQuantities)
                {
                    var ct = (CloseForexTrade)cPc.CloseTradeBase;
                    var cto = CloseTradesRepository.CreateCloseForexTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                    Create(a, c, ct, cto);

                    var cPcbo = new CloseTradeQuantityObject(a.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = tbo.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = cto,
                        Quantity = cPc.Quantity,
                    };

                    CloseTradesRepository.ApplySellQuantities(cto);
                }
            }
            else
            {
                // Open trades of any type not handled above abort the whole import at this point;
                // trades processed earlier in the loop have already been created.
                throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997494015), i.GetType()));
            }
        }
    }

    private static void ProcessUnpaired(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> o, CloseTradeAssignmentStrategyType ctas, IEnumerable<CloseTradeBase> n)
    {
        foreach (var i in n)
        {
            // Open trades are looked up per close trade, so any assignment made for an earlier
            // close trade in this loop is reflected in the unsold quantities seen here.
            // The user's trades of the close trade's instrument, position and ticker that were still
            // open at the close trade's time (opened by then and not fully sold).
            var sc = OpenTradeQueryBuilder.GetOpenTrades(a.GetSessionProvider().GetUnitOfWork(), false, a.UserObject, new TradeFilter(
                SourceDescriptor.FromFilterMode(PortfolioManager.BusinessModel.TradeFilterModeType.CurrentlyOpen), SourceDescriptor.FromInstrument(i.InstrumentType),
                SourceDescriptor.FromPosition(i.PositionType), SourceDescriptor.FromTickers(i.TickerBaseObject.TypeSafeTickerBaseObjectID),
                SourceDescriptor.FromDataRange(new DateRange(DateTime.MinValue, i.TransactionDateTime))));

            // A close trade with no matching open trade is skipped silently, not written.
            if (!sc.Any())
            {
                // No open trade objects found to pair with the supplied close trade.

                continue;
            }

            if (i is CloseShareTrade cst)
            {
                // The close trade is created against the first open trade as returned by the
                // query, not the first one in strategy order; the quantities themselves are split
                // across all matches by Assign. The cast assumes the query returns only the type
                // matching the close trade.
                var tbo = (OpenShareTradeObject)sc.First();
                var cto = CloseTradesRepository.CreateCloseShareTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                Create(a, o, cst, cto);
                // Assign runs after Create so the close trade object already carries its price,
                // rate, expenses and notes when its quantity links are added.
                Assign(a, ctas, sc, i, cto);

                // Sell quantities are applied only after all quantity links for this close trade
                // exist, so they reflect the full assigned amount.
                CloseTradesRepository.ApplySellQuantities(cto);
            }
            else if (i is CloseShareMarginTrade csmt)
            {
                var tbo = (OpenShareMarginTradeObject)sc.First();
                var cto = CloseTradesRepository.CreateCloseShareMarginTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                Create(a, o, csmt, cto);
                Assign(a, ctas, sc, i, cto);

                CloseTradesRepository.ApplySellQuantities(cto);
            }
            else if (i is CloseFuturesTrade cft)
            {
                var tbo = (OpenFuturesTradeObject)sc.First();
                var cto = CloseTradesRepository.CreateCloseFuturesTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                Create(a, o, cft, cto);
                Assign(a, ctas, sc, i, cto);

                CloseTradesRepository.ApplySellQuantities(cto);
            }
            else if (i is CloseForexTrade cfxt)
            {
                var tbo = (OpenForexTradeObject)sc.First();
                var cto = CloseTradesRepository.CreateCloseForexTrade(a.GetCloseTradesRepository().GetCloseTrades(), tbo);

                Create(a, o, cfxt, cto);
                Assign(a, ctas, sc, i, cto);

                CloseTradesRepository.ApplySellQuantities(cto);
            }
            else
            {
                // Close trades of an unhandled type abort the import, but only once an open trade
                // has been found for them.
                throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997493771), i.GetType()));
            }
        }
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenTradeBase o, OpenTradeBaseObject @as)
    {
        @as.TickerBaseObject = o.TickerBaseObject;
        @as.AccountObject = o.AccountObject;

        if (o.TradeGroupObjects != null) { @as.TradeGroupObjects = o.TradeGroupObjects; }

        @as.BrokerageFormulaObject = o.BrokerageFormulaObject;
        @as.TransactionDateTime = o.TransactionDateTime;

        @as.OriginalOpenTradeQuantityObject.Quantity = o.Quantity;
        @as.OriginalOpenTradeQuantityObject.Price = o.Price;

        @as.CurrencyConversionRateObject.SourceCurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        @as.CurrencyConversionRateObject.TargetCurrencyObject = o.CurrencyConversionRate.TargetCurrencyObject;

        // When source and target currency are the same object, the rate is forced to 1 and the
        // imported rate is ignored.
        if (@as.CurrencyConversionRateObject.SourceCurrencyObject == @as.CurrencyConversionRateObject.TargetCurrencyObject)
        {
            @as.CurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            @as.CurrencyConversionRateObject.ConversionRate = o.CurrencyConversionRate.ConversionRate;
        }

        CreateTradingNotes(a, b, o, @as);
        CreateTradeExpenses(a, b, o, @as);
    }

    /// <summary>
    /// Copies the margin settings shared by share margin, futures and forex open trades.
    /// </summary>
    private static void Create(ChangeLogWriter<OpenTradeBaseObject> a, OpenMarginTradeBase b, OpenMarginTradeBaseObject o)
    {
        o.IsFixedMargin = b.IsFixedMargin;
        o.LeverageOrMarginPerContract = b.LeverageOrMarginPerContract;
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenShareTrade o, OpenShareTradeObject @as)
    {
        Create(a, b, (OpenTradeBase)o, @as);
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenShareMarginTrade o, OpenShareMarginTradeObject @as)
    {
        Create(a, b, (OpenTradeBase)o, @as);
        Create(b, (OpenMarginTradeBase)o, @as);
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenFuturesTrade o, OpenFuturesTradeObject @as)
    {
        Create(a, b, (OpenTradeBase)o, @as);
        Create(b, (OpenMarginTradeBase)o, @as);
        @as.TickSize = o.TickSize;
        @as.TickValue = o.TickValue;
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenForexTrade o, OpenForexTradeObject @as)
    {
        Create(a, b, (OpenTradeBase)o, @as);
        Create(b, (OpenMarginTradeBase)o, @as);
        @as.LotSize = o.LotSize;
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseTradeBase o, CloseTradeBaseObject @as)
    {
        @as.TickerBaseObject = o.TickerBaseObject;
        @as.TransactionDateTime = o.TransactionDateTime;
        @as.Price = o.Price;

        @as.CurrencyConversionRateObject.SourceCurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        @as.CurrencyConversionRateObject.TargetCurrencyObject = o.CurrencyConversionRate.TargetCurrencyObject;
        @as.CurrencyConversionRateObject.ConversionRate = o.CurrencyConversionRate.ConversionRate;

        // The currencies are assigned a second time; the rate set just above is then overwritten
        // by the same-currency check below.
        @as.CurrencyConversionRateObject.SourceCurrencyObject = o.CurrencyConversionRate.SourceCurrencyObject;
        @as.CurrencyConversionRateObject.TargetCurrencyObject = o.CurrencyConversionRate.TargetCurrencyObject;

        // Same rule as for open trades: identical currencies give a rate of 1.
        if (@as.CurrencyConversionRateObject.SourceCurrencyObject == @as.CurrencyConversionRateObject.TargetCurrencyObject)
        {
            @as.CurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            @as.CurrencyConversionRateObject.ConversionRate = o.CurrencyConversionRate.ConversionRate;
        }

        CreateTradeExpenses(a, b, o, @as);
        CreateTradingNotes(a, b, o, @as);
    }

    private static void Create(ChangeLogWriter<CloseTradeBaseObject> a, CloseMarginTradeBase b, CloseMarginTradeBaseObject o)
    {
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseShareTrade o, CloseShareTradeObject @as)
    {
        Create(a, b, (CloseTradeBase)o, @as);
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseShareMarginTrade o, CloseShareMarginTradeObject @as)
    {
        Create(a, b, (CloseTradeBase)o, @as);
        Create(b, (CloseMarginTradeBase)o, @as);
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseFuturesTrade o, CloseFuturesTradeObject @as)
    {
        Create(a, b, (CloseTradeBase)o, @as);
        Create(b, (CloseMarginTradeBase)o, @as);
    }

    private static void Create(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseForexTrade o, CloseForexTradeObject @as)
    {
        Create(a, b, (CloseTradeBase)o, @as);
        Create(b, (CloseMarginTradeBase)o, @as);
    }

    private static void CreateTradeExpenses(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseTradeBase o, CloseTradeBaseObject @as)
    {
        var tec = new TradeExpenseSessions(a.GetSessionProvider(), false, @as);

        // The expense association is registered on the change log before any expense is created,
        // so that each new expense is tracked under this trade.
        b.AddAssociation<TradeExpenseObject>(@as, StringResolver.GetString(-997519061), StringResolver.GetString(-997519073), tec.TradeExpensesSession);

        foreach (var i in o.TradeExpenses)
        {
            // Each expense is created with the trade's own conversion rate object, so the trade
            // rate must be set before this runs, as Create does.
            var n = tec.TradeExpensesSession.CreateObject<TradeExpenseObject>(@as.CurrencyConversionRateObject);

            Create(i, n);
        }
    }

    private static void CreateTradeExpenses(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenTradeBase o, OpenTradeBaseObject @as)
    {
        var tec = new TradeExpenseSessions(a.GetSessionProvider(), false, @as);

        b.AddAssociation<TradeExpenseObject>(@as, StringResolver.GetString(-997519061), StringResolver.GetString(-997519073), tec.TradeExpensesSession);

        foreach (var i in o.TradeExpenses)
        {
            var n = tec.TradeExpensesSession.CreateObject<TradeExpenseObject>(@as.CurrencyConversionRateObject);

            Create(i, n);
        }
    }

    private static void Create(TradeExpense o, TradeExpenseObject b)
    {
        var ex = b;
        // The name is copied from the imported expense.
        ex.Name = o.Name;
        ex.TradeExpenseType = o.TradeExpenseType;
        ex.Amount = o.Amount;
        ex.IsTransactionDateTimeDifferent = o.IsTransactionDateTimeDifferent;
        ex.TransactionDateTime = o.TransactionDateTime;
        ex.IsCurrencyDifferent = o.IsCurrencyDifferent;
        ex.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = o.ToAccountCurrencyCurrencyConversionRate.SourceCurrencyObject;
        ex.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject = o.ToAccountCurrencyCurrencyConversionRate.TargetCurrencyObject;

        // With identical currencies no account-currency rate is needed: both flags are cleared and
        // the rate is set to 1, whatever the import held.
        if (ex.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject == ex.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject)
        {
            ex.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
            ex.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
            ex.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            ex.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = o.ToAccountCurrencyCurrencyConversionRate.ConversionRate;
            ex.IsToAccountCurrencyCurrencyConversionRateAvailable = o.IsToAccountCurrencyCurrencyConversionRateAvailable;
            ex.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = o.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate;
        }

        ex.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject = o.ToTradeCurrencyCurrencyConversionRate.SourceCurrencyObject;
        ex.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject = o.ToTradeCurrencyCurrencyConversionRate.TargetCurrencyObject;

        // The trade-currency rate follows the same rule: identical currencies clear the
        // availability flag and set the rate to 1.
        if (ex.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject == ex.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject)
        {
            ex.IsToTradeCurrencyCurrencyConversionRateAvailable = false;
            ex.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            ex.IsToTradeCurrencyCurrencyConversionRateAvailable = o.IsToTradeCurrencyCurrencyConversionRateAvailable;
            ex.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = o.ToTradeCurrencyCurrencyConversionRate.ConversionRate;
        }
    }

    private static void CreateTradingNotes(LazyDataContext a, ChangeLogWriter<CloseTradeBaseObject> b, CloseTradeBase o, CloseTradeBaseObject @as)
    {
        var tnc = new TradingNoteListProvider(a.GetSessionProvider(), false, @as);

        // As with expenses, the notes association is registered before the notes are created under
        // this session.
        b.AddAssociation<TradingNoteObject>(@as, StringResolver.GetString(-997519101), StringResolver.GetString(-997518860), tnc.TradingNotesSession);

        foreach (var i in o.TradingNotes)
        {
            var n = tnc.TradingNotesSession.CreateObject<TradingNoteObject>();

            Create(i, n);
        }
    }

    private static void CreateTradingNotes(LazyDataContext a, ChangeLogWriter<OpenTradeBaseObject> b, OpenTradeBase o, OpenTradeBaseObject @as)
    {
        var tnc = new TradingNoteListProvider(a.GetSessionProvider(), false, @as);

        b.AddAssociation<TradingNoteObject>(@as, StringResolver.GetString(-997519101), StringResolver.GetString(-997518860), tnc.TradingNotesSession);

        foreach (var i in o.TradingNotes)
        {
            var n = tnc.TradingNotesSession.CreateObject<TradingNoteObject>();

            Create(i, n);
        }
    }

    private static void Create(TradingNote a, TradingNoteObject b)
    {
        var tn = b;
        tn.Title = a.Title;
        tn.DateTime = a.DateTime;
        tn.TradingNoteType = a.TradingNoteType;
        tn.Text = a.Text;
    }

    /// <summary>
    /// Splits a lone close trade's unassigned quantity across the open trades in the order the
    /// strategy gives, until the quantity is used up or the open trades run out.
    /// </summary>
    private static void Assign(LazyDataContext a, CloseTradeAssignmentStrategyType b, IEnumerable<OpenTradeBaseObject> o, CloseTradeBase @as, CloseTradeBaseObject by)
    {
        var bu = @as.QuantityUnassigned;

        foreach (var i in GetSortedOpenTrades(b, o))
        {
            // The remaining quantity is checked before each open trade, so a close trade whose
            // unassigned quantity is zero or negative creates no CloseTradeQuantityObject at all.
            if (bu <= decimal.Zero) { break; }

            // Each open trade takes the smaller of its unsold quantity (pending included) and what
            // is still unassigned. Example: unassigned 150 against open trades with 100 and 80
            // unsold gives 100, then 50, and the loop stops.
            var d = new CloseTradeQuantityObject(a.GetSessionProvider().GetUnitOfWork())
            {
                OpenTradeQuantityObject = i.CurrentOpenTradeQuantityObject,
                CloseTradeBaseObject = by,
                Quantity = Math.Min(i.CurrentOpenTradeQuantityObject.QuantityUnsoldWithPendingIncluded, bu),
            };

            // If every open trade is used before this reaches zero, the rest of the close quantity
            // stays unassigned and no error is raised.
            bu -= d.Quantity;
        }
    }

    /// <summary>
    /// Orders candidate open trades by transaction time; trades with equal times keep their query
    /// order, as LINQ ordering is stable.
    /// </summary>
    private static IEnumerable<OpenTradeBaseObject> GetSortedOpenTrades(CloseTradeAssignmentStrategyType a, IEnumerable<OpenTradeBaseObject> b)
    {
        switch (a)
        {
            case CloseTradeAssignmentStrategyType.NewestFirst:
                {
                    return b.OrderByDescending(x => x.TransactionDateTime);
                }
            case CloseTradeAssignmentStrategyType.OldestFirst:
                {
                    return b.OrderBy(x => x.TransactionDateTime);
                }
            default:
                {
                    // Any strategy other than the two handled throws, before any quantity is
                    // assigned.
                    throw new InvalidEnumException(a, StringResolver.GetString(-997493800));
                }
        }
    }
}
