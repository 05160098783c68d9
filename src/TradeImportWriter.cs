/*
 * Writes a batch of imported trades into the persistent trade model. ImportTrades builds
 * change-log writers over the user's stored open and close trades, then runs the paired pass
 * before the unpaired pass. In the paired pass, open trades carry their own close quantities. In
 * the unpaired pass, stand-alone close trades are matched against open trades found by a query.
 * Each trade kind (share, share margin, futures, forex) is dispatched by type test to a chain of
 * Create overloads. These copy common fields, then margin fields, then kind-specific fields, and
 * add the trade's expenses and notes. Closes are linked to opens through CloseTradeQuantityObject
 * instances, followed by ApplySellQuantities on the close object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

/// <summary>
/// Stateless holder of static import steps; all data flows through the data context and the
/// change-log writers passed as arguments.
/// </summary>
public sealed class TradeImportWriter
{
    /// <summary>
    /// Entry point: openTrades are trades whose closes are already known through
    /// CloseTradeQuantities, closeTrades are closes still needing an open trade. Empty sequences
    /// make both passes do nothing, though both change-log writers are still created.
    /// </summary>
    public static void ImportTrades(LazyDataContext dataContext, CloseTradeAssignmentStrategyType assignmentStrategy, IEnumerable<OpenTradeBase> openTrades, IEnumerable<CloseTradeBase> closeTrades)
    {
        // The writers cover the user's whole open and close trade collections; they are handed
        // down so the expense and note sessions of every new trade object can be registered as
        // associations.
        var openTradeLog = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(dataContext.UserObject, dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades());
        var closeTradeLog = CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(dataContext.UserObject, dataContext.GetCloseTradesRepository().GetCloseTrades());

        // Paired trades are written first, then unpaired closes are processed.
        ProcessPaired(dataContext, openTradeLog, closeTradeLog, openTrades);
        ProcessUnpaired(dataContext, closeTradeLog, assignmentStrategy, closeTrades);
    }

    /// <summary>
    /// For each open trade, creates and fills a typed open object, then creates one close object
    /// per paired close quantity, links it to the open object's current quantity and applies the
    /// sell quantities. The four branches differ only in the object types used; the type-specific
    /// copying lives in the Create overloads.
    /// </summary>
    private static void ProcessPaired(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> openTradeLog, ChangeLogWriter<CloseTradeBaseObject> closeTradeLog, IEnumerable<OpenTradeBase> openTrades)
    {
        foreach (var openTrade in openTrades)
        {
            if (openTrade is OpenShareTrade shareTrade)
            {
                // The object type created here must match the branch, because the typed Create
                // overload below fills fields that exist only on that type.
                var openTradeObject = dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenShareTradeObject>();
                Create(dataContext, openTradeLog, shareTrade, openTradeObject);

                foreach (var closeTradeQuantity in openTrade.CloseTradeQuantities)
                {
                    // The cast assumes a paired close is of the same kind as its open trade; a
                    // different kind throws InvalidCastException before any object for that
                    // quantity is made.
                    var closeTrade = (CloseShareTrade)closeTradeQuantity.CloseTradeBase;
                    // The close object is created against the open object first and filled
                    // afterwards by Create.
                    var closeTradeObject = CloseTradesRepository.CreateCloseShareTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                    Create(dataContext, closeTradeLog, closeTrade, closeTradeObject);

                    // Links the open trade's current quantity object to the new close with the
                    // imported quantity. It is built with the session's unit of work and exists
                    // before ApplySellQuantities is called below.
                    var closeTradeQuantityObject = new CloseTradeQuantityObject(dataContext.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = openTradeObject.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = closeTradeObject,
                        Quantity = closeTradeQuantity.Quantity,
                    };

                    // Called once per close quantity, after that close's link has been
                    // constructed.
                    CloseTradesRepository.ApplySellQuantities(closeTradeObject);
                }
            }
            else if (openTrade is OpenShareMarginTrade shareMarginTrade)
            {
                // Same steps as the share branch; the margin fields are copied inside the
                // share-margin Create overload.
                var openTradeObject = dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenShareMarginTradeObject>();
                Create(dataContext, openTradeLog, shareMarginTrade, openTradeObject);

                foreach (var closeTradeQuantity in openTrade.CloseTradeQuantities)
                {
                    var closeTrade = (CloseShareMarginTrade)closeTradeQuantity.CloseTradeBase;
                    var closeTradeObject = CloseTradesRepository.CreateCloseShareMarginTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                    Create(dataContext, closeTradeLog, closeTrade, closeTradeObject);

                    var closeTradeQuantityObject = new CloseTradeQuantityObject(dataContext.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = openTradeObject.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = closeTradeObject,
                        Quantity = closeTradeQuantity.Quantity,
                    };

                    CloseTradesRepository.ApplySellQuantities(closeTradeObject);
                }
            }
            else if (openTrade is OpenFuturesTrade futuresTrade)
            {
                // Same steps; the futures overload also copies margin fields, tick size and tick
                // value.
                var openTradeObject = dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenFuturesTradeObject>();
                Create(dataContext, openTradeLog, futuresTrade, openTradeObject);

                foreach (var closeTradeQuantity in openTrade.CloseTradeQuantities)
                {
                    var closeTrade = (CloseFuturesTrade)closeTradeQuantity.CloseTradeBase;
                    var closeTradeObject = CloseTradesRepository.CreateCloseFuturesTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                    Create(dataContext, closeTradeLog, closeTrade, closeTradeObject);

                    var closeTradeQuantityObject = new CloseTradeQuantityObject(dataContext.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = openTradeObject.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = closeTradeObject,
                        Quantity = closeTradeQuantity.Quantity,
                    };

                    CloseTradesRepository.ApplySellQuantities(closeTradeObject);
                }
            }
            else if (openTrade is OpenForexTrade forexTrade)
            {
                // Same steps; the forex overload also copies margin fields and lot size.
                var openTradeObject = dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().CreateObject<OpenForexTradeObject>();
                Create(dataContext, openTradeLog, forexTrade, openTradeObject);

                foreach (var closeTradeQuantity in openTrade.CloseTradeQuantities)
                {
                    var closeTrade = (CloseForexTrade)closeTradeQuantity.CloseTradeBase;
                    var closeTradeObject = CloseTradesRepository.CreateCloseForexTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                    Create(dataContext, closeTradeLog, closeTrade, closeTradeObject);

                    var closeTradeQuantityObject = new CloseTradeQuantityObject(dataContext.GetSessionProvider().GetUnitOfWork())
                    {
                        OpenTradeQuantityObject = openTradeObject.CurrentOpenTradeQuantityObject,
                        CloseTradeBaseObject = closeTradeObject,
                        Quantity = closeTradeQuantity.Quantity,
                    };

                    CloseTradesRepository.ApplySellQuantities(closeTradeObject);
                }
            }
            else
            {
                // Any other open trade type stops the import here. Objects already created for
                // earlier trades in this loop are not removed by this method.
                throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997494015), openTrade.GetType()));
            }
        }
    }

    /// <summary>
    /// For each stand-alone close trade, queries matching open trades, creates the close object
    /// under the first result, spreads its quantity over the results with Assign, then applies the
    /// sell quantities.
    /// </summary>
    private static void ProcessUnpaired(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> closeTradeLog, CloseTradeAssignmentStrategyType assignmentStrategy, IEnumerable<CloseTradeBase> closeTrades)
    {
        foreach (var closeTrade in closeTrades)
        {
            // Open trades are looked up per close trade, so any assignment made for an earlier
            // close trade in this loop is reflected in the unsold quantities seen here.
            // The user's trades of the close trade's instrument, position and ticker that were still
            // open at the close trade's time (opened by then and not fully sold).
            var openTradeObjects = OpenTradeQueryBuilder.GetOpenTrades(dataContext.GetSessionProvider().GetUnitOfWork(), false, dataContext.UserObject, new TradeFilter(
                SourceDescriptor.FromFilterMode(PortfolioManager.BusinessModel.TradeFilterModeType.CurrentlyOpen), SourceDescriptor.FromInstrument(closeTrade.InstrumentType),
                SourceDescriptor.FromPosition(closeTrade.PositionType), SourceDescriptor.FromTickers(closeTrade.TickerBaseObject.TypeSafeTickerBaseObjectID),
                SourceDescriptor.FromDataRange(new DateRange(DateTime.MinValue, closeTrade.TransactionDateTime))));

            // A close trade with no matching open trade is skipped entirely: no object, expenses
            // or notes are created for it.
            if (!openTradeObjects.Any())
            {
                // No open trade objects found to pair with the supplied close trade.

                continue;
            }

            if (closeTrade is CloseShareTrade shareTrade)
            {
                // The parent open object is simply the first query result, whatever the assignment
                // strategy. The cast relies on the instrument filter having returned only trades
                // of this kind.
                var openTradeObject = (OpenShareTradeObject)openTradeObjects.First();
                var closeTradeObject = CloseTradesRepository.CreateCloseShareTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                Create(dataContext, closeTradeLog, shareTrade, closeTradeObject);
                // Assign runs after Create, so the close object already holds its fields when
                // quantity links are made; ApplySellQuantities follows the links.
                Assign(dataContext, assignmentStrategy, openTradeObjects, closeTrade, closeTradeObject);

                CloseTradesRepository.ApplySellQuantities(closeTradeObject);
            }
            else if (closeTrade is CloseShareMarginTrade shareMarginTrade)
            {
                var openTradeObject = (OpenShareMarginTradeObject)openTradeObjects.First();
                var closeTradeObject = CloseTradesRepository.CreateCloseShareMarginTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                Create(dataContext, closeTradeLog, shareMarginTrade, closeTradeObject);
                Assign(dataContext, assignmentStrategy, openTradeObjects, closeTrade, closeTradeObject);

                CloseTradesRepository.ApplySellQuantities(closeTradeObject);
            }
            else if (closeTrade is CloseFuturesTrade futuresTrade)
            {
                var openTradeObject = (OpenFuturesTradeObject)openTradeObjects.First();
                var closeTradeObject = CloseTradesRepository.CreateCloseFuturesTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                Create(dataContext, closeTradeLog, futuresTrade, closeTradeObject);
                Assign(dataContext, assignmentStrategy, openTradeObjects, closeTrade, closeTradeObject);

                CloseTradesRepository.ApplySellQuantities(closeTradeObject);
            }
            else if (closeTrade is CloseForexTrade forexTrade)
            {
                var openTradeObject = (OpenForexTradeObject)openTradeObjects.First();
                var closeTradeObject = CloseTradesRepository.CreateCloseForexTrade(dataContext.GetCloseTradesRepository().GetCloseTrades(), openTradeObject);

                Create(dataContext, closeTradeLog, forexTrade, closeTradeObject);
                Assign(dataContext, assignmentStrategy, openTradeObjects, closeTrade, closeTradeObject);

                CloseTradesRepository.ApplySellQuantities(closeTradeObject);
            }
            else
            {
                // Any other close trade type stops the import here, after earlier close trades in
                // the loop were already written.
                throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997493771), closeTrade.GetType()));
            }
        }
    }

    /// <summary>
    /// Copies the fields shared by every open trade kind, then adds notes and expenses. Quantity
    /// and price go to OriginalOpenTradeQuantityObject, while the close links use
    /// CurrentOpenTradeQuantityObject.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenTradeBase trade, OpenTradeBaseObject tradeObject)
    {
        tradeObject.TickerBaseObject = trade.TickerBaseObject;
        tradeObject.AccountObject = trade.AccountObject;

        // A null group list leaves whatever groups the new object already holds instead of
        // overwriting them with null.
        if (trade.TradeGroupObjects != null) { tradeObject.TradeGroupObjects = trade.TradeGroupObjects; }

        tradeObject.BrokerageFormulaObject = trade.BrokerageFormulaObject;
        tradeObject.TransactionDateTime = trade.TransactionDateTime;

        tradeObject.OriginalOpenTradeQuantityObject.Quantity = trade.Quantity;
        tradeObject.OriginalOpenTradeQuantityObject.Price = trade.Price;

        // The currencies are set before the rate, because the rate decision below compares them.
        tradeObject.CurrencyConversionRateObject.SourceCurrencyObject = trade.CurrencyConversionRate.SourceCurrencyObject;
        tradeObject.CurrencyConversionRateObject.TargetCurrencyObject = trade.CurrencyConversionRate.TargetCurrencyObject;

        // With == on these objects, equal source and target force a rate of 1. For example, an
        // imported 0.95 for EUR to EUR is stored as 1, and only differing currencies keep the
        // imported rate.
        if (tradeObject.CurrencyConversionRateObject.SourceCurrencyObject == tradeObject.CurrencyConversionRateObject.TargetCurrencyObject)
        {
            tradeObject.CurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            tradeObject.CurrencyConversionRateObject.ConversionRate = trade.CurrencyConversionRate.ConversionRate;
        }

        // Notes are created before expenses; the expense objects are tied to the conversion rate
        // object filled just above.
        CreateTradingNotes(dataContext, changeLog, trade, tradeObject);
        CreateTradeExpenses(dataContext, changeLog, trade, tradeObject);
    }

    /// <summary>
    /// Copies the margin settings shared by share-margin, futures and forex open trades; only
    /// reached from those three overloads.
    /// </summary>
    private static void Create(ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenMarginTradeBase trade, OpenMarginTradeBaseObject tradeObject)
    {
        tradeObject.IsFixedMargin = trade.IsFixedMargin;
        tradeObject.LeverageOrMarginPerContract = trade.LeverageOrMarginPerContract;
    }

    /// <summary>
    /// Each kind-specific overload casts to a base type so overload resolution picks the general
    /// method. Without the cast, the call would bind to this same overload and recurse without end.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenShareTrade trade, OpenShareTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (OpenTradeBase)trade, tradeObject);
    }

    /// <summary>
    /// Common fields first, then margin fields.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenShareMarginTrade trade, OpenShareMarginTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (OpenTradeBase)trade, tradeObject);
        Create(changeLog, (OpenMarginTradeBase)trade, tradeObject);
    }

    /// <summary>
    /// Common fields, margin fields, then the futures contract values.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenFuturesTrade trade, OpenFuturesTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (OpenTradeBase)trade, tradeObject);
        Create(changeLog, (OpenMarginTradeBase)trade, tradeObject);
        tradeObject.TickSize = trade.TickSize;
        tradeObject.TickValue = trade.TickValue;
    }

    /// <summary>
    /// Common fields, margin fields, then the lot size.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenForexTrade trade, OpenForexTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (OpenTradeBase)trade, tradeObject);
        Create(changeLog, (OpenMarginTradeBase)trade, tradeObject);
        tradeObject.LotSize = trade.LotSize;
    }

    /// <summary>
    /// Copies the fields shared by every close trade kind. A close object gets a price but no
    /// quantity here; its quantity exists only through the CloseTradeQuantityObject links. Expenses
    /// are created before notes, the reverse of the open-trade order.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseTradeBase trade, CloseTradeBaseObject tradeObject)
    {
        tradeObject.TickerBaseObject = trade.TickerBaseObject;
        tradeObject.TransactionDateTime = trade.TransactionDateTime;
        tradeObject.Price = trade.Price;

        tradeObject.CurrencyConversionRateObject.SourceCurrencyObject = trade.CurrencyConversionRate.SourceCurrencyObject;
        tradeObject.CurrencyConversionRateObject.TargetCurrencyObject = trade.CurrencyConversionRate.TargetCurrencyObject;
        tradeObject.CurrencyConversionRateObject.ConversionRate = trade.CurrencyConversionRate.ConversionRate;

        tradeObject.CurrencyConversionRateObject.SourceCurrencyObject = trade.CurrencyConversionRate.SourceCurrencyObject;
        tradeObject.CurrencyConversionRateObject.TargetCurrencyObject = trade.CurrencyConversionRate.TargetCurrencyObject;

        // Equal source and target currencies force a rate of 1, replacing the imported rate
        // written above; differing currencies keep the imported rate.
        if (tradeObject.CurrencyConversionRateObject.SourceCurrencyObject == tradeObject.CurrencyConversionRateObject.TargetCurrencyObject)
        {
            tradeObject.CurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            tradeObject.CurrencyConversionRateObject.ConversionRate = trade.CurrencyConversionRate.ConversionRate;
        }

        // The expense objects are created with this trade's conversion rate object, so the rate
        // must be settled before this call.
        CreateTradeExpenses(dataContext, changeLog, trade, tradeObject);
        CreateTradingNotes(dataContext, changeLog, trade, tradeObject);
    }

    private static void Create(ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseMarginTradeBase trade, CloseMarginTradeBaseObject tradeObject)
    {
    }

    /// <summary>
    /// The cast selects the CloseTradeBase overload instead of this one, avoiding self-recursion.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseShareTrade trade, CloseShareTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (CloseTradeBase)trade, tradeObject);
    }

    /// <summary>
    /// The margin-typed overload is reached through an explicit cast for the share-margin, futures
    /// and forex closes.
    /// </summary>
    private static void Create(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseShareMarginTrade trade, CloseShareMarginTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (CloseTradeBase)trade, tradeObject);
        Create(changeLog, (CloseMarginTradeBase)trade, tradeObject);
    }

    private static void Create(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseFuturesTrade trade, CloseFuturesTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (CloseTradeBase)trade, tradeObject);
        Create(changeLog, (CloseMarginTradeBase)trade, tradeObject);
    }

    private static void Create(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseForexTrade trade, CloseForexTradeObject tradeObject)
    {
        Create(dataContext, changeLog, (CloseTradeBase)trade, tradeObject);
        Create(changeLog, (CloseMarginTradeBase)trade, tradeObject);
    }

    /// <summary>
    /// Opens an expense session bound to the close object and registers it as an association on the
    /// change log before any expense is added. Each imported expense then becomes an object created
    /// in that session with the trade's conversion rate object. No expenses means only the
    /// registration happens.
    /// </summary>
    private static void CreateTradeExpenses(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseTradeBase trade, CloseTradeBaseObject tradeObject)
    {
        var expenseSessions = new TradeExpenseSessions(dataContext.GetSessionProvider(), false, tradeObject);

        changeLog.AddAssociation<TradeExpenseObject>(tradeObject, StringResolver.GetString(-997519061), StringResolver.GetString(-997519073), expenseSessions.TradeExpensesSession);

        foreach (var expense in trade.TradeExpenses)
        {
            var expenseObject = expenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>(tradeObject.CurrencyConversionRateObject);

            Create(expense, expenseObject);
        }
    }

    /// <summary>
    /// Same steps as the close-trade version, bound to the open trade object and its conversion
    /// rate object.
    /// </summary>
    private static void CreateTradeExpenses(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenTradeBase trade, OpenTradeBaseObject tradeObject)
    {
        var expenseSessions = new TradeExpenseSessions(dataContext.GetSessionProvider(), false, tradeObject);

        changeLog.AddAssociation<TradeExpenseObject>(tradeObject, StringResolver.GetString(-997519061), StringResolver.GetString(-997519073), expenseSessions.TradeExpensesSession);

        foreach (var expense in trade.TradeExpenses)
        {
            var expenseObject = expenseSessions.TradeExpensesSession.CreateObject<TradeExpenseObject>(tradeObject.CurrencyConversionRateObject);

            Create(expense, expenseObject);
        }
    }

    /// <summary>
    /// Copies one expense, including two separate conversion rates: one to the account currency and
    /// one to the trade currency. Each rate is normalised the same way.
    /// </summary>
    private static void Create(TradeExpense expense, TradeExpenseObject expenseObject)
    {
        // The name is copied from the imported expense.
        expenseObject.Name = expense.Name;
        expenseObject.TradeExpenseType = expense.TradeExpenseType;
        expenseObject.Amount = expense.Amount;
        expenseObject.IsTransactionDateTimeDifferent = expense.IsTransactionDateTimeDifferent;
        expenseObject.TransactionDateTime = expense.TransactionDateTime;
        expenseObject.IsCurrencyDifferent = expense.IsCurrencyDifferent;
        // Currencies are set before the comparison below uses them.
        expenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject = expense.ToAccountCurrencyCurrencyConversionRate.SourceCurrencyObject;
        expenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject = expense.ToAccountCurrencyCurrencyConversionRate.TargetCurrencyObject;

        // Equal currencies mean no conversion: both availability flags are cleared and the rate is
        // 1. Any imported flags or rate are ignored. Only differing currencies copy the imported
        // rate and flags.
        if (expenseObject.ToAccountCurrencyCurrencyConversionRateObject.SourceCurrencyObject == expenseObject.ToAccountCurrencyCurrencyConversionRateObject.TargetCurrencyObject)
        {
            expenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = false;
            expenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = false;
            expenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            expenseObject.ToAccountCurrencyCurrencyConversionRateObject.ConversionRate = expense.ToAccountCurrencyCurrencyConversionRate.ConversionRate;
            expenseObject.IsToAccountCurrencyCurrencyConversionRateAvailable = expense.IsToAccountCurrencyCurrencyConversionRateAvailable;
            expenseObject.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate = expense.IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate;
        }

        expenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject = expense.ToTradeCurrencyCurrencyConversionRate.SourceCurrencyObject;
        expenseObject.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject = expense.ToTradeCurrencyCurrencyConversionRate.TargetCurrencyObject;

        // Same rule for the trade-currency rate: equal currencies clear the availability flag and
        // store 1, otherwise the imported flag and rate are kept.
        if (expenseObject.ToTradeCurrencyCurrencyConversionRateObject.SourceCurrencyObject == expenseObject.ToTradeCurrencyCurrencyConversionRateObject.TargetCurrencyObject)
        {
            expenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable = false;
            expenseObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = decimal.One;
        }
        else
        {
            expenseObject.IsToTradeCurrencyCurrencyConversionRateAvailable = expense.IsToTradeCurrencyCurrencyConversionRateAvailable;
            expenseObject.ToTradeCurrencyCurrencyConversionRateObject.ConversionRate = expense.ToTradeCurrencyCurrencyConversionRate.ConversionRate;
        }
    }

    /// <summary>
    /// Opens a note session bound to the close object and registers it on the change log before
    /// creating one note object per imported note.
    /// </summary>
    private static void CreateTradingNotes(LazyDataContext dataContext, ChangeLogWriter<CloseTradeBaseObject> changeLog, CloseTradeBase trade, CloseTradeBaseObject tradeObject)
    {
        var noteProvider = new TradingNoteListProvider(dataContext.GetSessionProvider(), false, tradeObject);

        changeLog.AddAssociation<TradingNoteObject>(tradeObject, StringResolver.GetString(-997519101), StringResolver.GetString(-997518860), noteProvider.TradingNotesSession);

        foreach (var note in trade.TradingNotes)
        {
            var noteObject = noteProvider.TradingNotesSession.CreateObject<TradingNoteObject>();

            Create(note, noteObject);
        }
    }

    /// <summary>
    /// Same steps for an open trade object.
    /// </summary>
    private static void CreateTradingNotes(LazyDataContext dataContext, ChangeLogWriter<OpenTradeBaseObject> changeLog, OpenTradeBase trade, OpenTradeBaseObject tradeObject)
    {
        var noteProvider = new TradingNoteListProvider(dataContext.GetSessionProvider(), false, tradeObject);

        changeLog.AddAssociation<TradingNoteObject>(tradeObject, StringResolver.GetString(-997519101), StringResolver.GetString(-997518860), noteProvider.TradingNotesSession);

        foreach (var note in trade.TradingNotes)
        {
            var noteObject = noteProvider.TradingNotesSession.CreateObject<TradingNoteObject>();

            Create(note, noteObject);
        }
    }

    /// <summary>
    /// Copies title, time, type and text of one note; no other processing is done.
    /// </summary>
    private static void Create(TradingNote note, TradingNoteObject noteObject)
    {
        noteObject.Title = note.Title;
        noteObject.DateTime = note.DateTime;
        noteObject.TradingNoteType = note.TradingNoteType;
        noteObject.Text = note.Text;
    }

    /// <summary>
    /// Spreads the close trade's unassigned quantity over the open trades in strategy order. Each
    /// link takes the lesser of the open trade's unsold quantity (pending included) and what is
    /// still unassigned. Example: 150 unassigned against unsold 100 then 80 gives links of 100 and
    /// 50, then the loop stops. If the open trades run out first, the rest stays unassigned without
    /// error.
    /// </summary>
    private static void Assign(LazyDataContext dataContext, CloseTradeAssignmentStrategyType assignmentStrategy, IEnumerable<OpenTradeBaseObject> openTradeObjects, CloseTradeBase closeTrade, CloseTradeBaseObject closeTradeObject)
    {
        var unassigned = closeTrade.QuantityUnassigned;

        foreach (var openTradeObject in GetSortedOpenTrades(assignmentStrategy, openTradeObjects))
        {
            // Stops as soon as the whole quantity is covered; an initial value of zero or less
            // creates no links.
            if (unassigned <= decimal.Zero) { break; }

            var closeTradeQuantityObject = new CloseTradeQuantityObject(dataContext.GetSessionProvider().GetUnitOfWork())
            {
                OpenTradeQuantityObject = openTradeObject.CurrentOpenTradeQuantityObject,
                CloseTradeBaseObject = closeTradeObject,
                Quantity = Math.Min(openTradeObject.CurrentOpenTradeQuantityObject.QuantityUnsoldWithPendingIncluded, unassigned),
            };

            // The remainder shrinks by exactly the quantity just linked, so it never drops below
            // zero.
            unassigned -= closeTradeQuantityObject.Quantity;
        }
    }

    /// <summary>
    /// Orders the candidates by transaction time, newest first or oldest first. LINQ ordering is
    /// stable, so equal times keep the query's order. The switch runs at call time, so an unknown
    /// strategy throws before any link is made; the sorting itself runs lazily when Assign
    /// enumerates.
    /// </summary>
    private static IEnumerable<OpenTradeBaseObject> GetSortedOpenTrades(CloseTradeAssignmentStrategyType assignmentStrategy, IEnumerable<OpenTradeBaseObject> openTradeObjects)
    {
        switch (assignmentStrategy)
        {
            case CloseTradeAssignmentStrategyType.NewestFirst:
                {
                    return openTradeObjects.OrderByDescending(x => x.TransactionDateTime);
                }
            case CloseTradeAssignmentStrategyType.OldestFirst:
                {
                    return openTradeObjects.OrderBy(x => x.TransactionDateTime);
                }
            default:
                {
                    throw new InvalidEnumException(assignmentStrategy, StringResolver.GetString(-997493800));
                }
        }
    }
}
