/*
 * Supplies trading-note lists scoped to one owner (a user, an open trade or a close trade), chosen
 * by which constructor runs. Each constructor stores a deferred repository whose factory runs on
 * first access through TradingNotesSession: it queries notes by the owner's Oid, registers a
 * factory that pre-fills new notes with that owner, sorts by Oid descending and binds the
 * repository to note reload requests. The Get methods hand that repository to the unit-of-work
 * provider, so calling any of them creates it if needed. OnRelevantChange refreshes the repository
 * only once it exists, and always raises Changed.
 */
using System;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using Views;

public sealed partial class TradingNoteListProvider : DataSourceBase
{
    /// <summary>
    /// Each criteria helper matches notes by comparing a reference path's Oid with the given
    /// owner's Oid, so the filter compares keys rather than object instances.
    /// </summary>
    private static CriteriaOperator IsAddedByUser(UnitOfWork unitOfWork, UserObject userObject) =>
        new BinaryOperator("UserObject.Oid", userObject.Oid);

    private static CriteriaOperator IsUsedAtOpenTrade(UnitOfWork unitOfWork, OpenTradeBaseObject openTradeBaseObject) =>
        new BinaryOperator("OpenTradeBaseObject.Oid", openTradeBaseObject.Oid);

    private static CriteriaOperator IsUsedAtCloseTrade(UnitOfWork unitOfWork, CloseTradeBaseObject closeTradeBaseObject) =>
        new BinaryOperator("CloseTradeBaseObject.Oid", closeTradeBaseObject.Oid);

    /// <summary>
    /// Holds the repository factory until first read; the constructor decides which of the three
    /// owner-specific factories is stored.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<TradingNoteObject>>
        _tradingNoteSessionBridge;

    public IObjectRepository<TradingNoteObject>
        TradingNotesSession => _tradingNoteSessionBridge.Value;

    public TradingNoteListProvider(IUnitOfWorkProvider session, bool subscribeToMessages,
        UserObject userObject
    ) : base(session, subscribeToMessages)
    {
        _tradingNoteSessionBridge =
            InitXpoLazySessionTradingNotes(session, userObject);
        // Registration comes after the field is set, so a reload reaching OnRelevantChange always
        // finds the deferred value in place.
        RegisterWeakListener(ReloadRequestType.ReloadTradingNotes);
    }


    public TradingNoteListProvider(IUnitOfWorkProvider session, bool subscribeToMessages,
        OpenTradeBaseObject openTradeBaseObject
    ) : base(session, subscribeToMessages)
    {
        _tradingNoteSessionBridge =
            InitXpoLazySessionTradingNotes(
                session, openTradeBaseObject);
        RegisterWeakListener(ReloadRequestType.ReloadTradingNotes);
    }

    public TradingNoteListProvider(IUnitOfWorkProvider session, bool subscribeToMessages,
        CloseTradeBaseObject closeTradeBaseObject
    ) : base(session, subscribeToMessages)
    {
        _tradingNoteSessionBridge =
            InitXpoLazySessionTradingNotes(
                session, closeTradeBaseObject);
        RegisterWeakListener(ReloadRequestType.ReloadTradingNotes);
    }

    /// <summary>
    /// The lambda captures the session and the user, so the query, mapping, sort and refresh
    /// binding all run at first access rather than during construction.
    /// </summary>
    private DeferredValue<IObjectRepository<TradingNoteObject>>
        InitXpoLazySessionTradingNotes(
            IUnitOfWorkProvider session, UserObject userObject)
    {
        return new DeferredValue<IObjectRepository<TradingNoteObject>>(() =>
        {
            var sessionLinqBridge =
                session.GetObjectsByCriteria<TradingNoteObject>(
                    work => IsAddedByUser(work, userObject));

            // Registers the user-scoped factory for TradingNoteObject on this repository, so notes
            // it creates come pre-filled by CreateNoteFactory.
            sessionLinqBridge.AddMapping(typeof(TradingNoteObject),
                CreateNoteFactory(userObject));
            // A descending Oid sort puts the highest key first; for example, Oids 3, 7 and 5 are
            // listed as 7, 5, 3.
            sessionLinqBridge.ApplySort(
                nameof(TradingNoteObject.Oid),
                ListSortDirection.Descending
            );
            // Ties the repository to ReloadTradingNotes requests, the same request type the
            // constructors register for.
            BindRefresh(sessionLinqBridge,
                new[] { ReloadRequestType.ReloadTradingNotes }
            );
            return sessionLinqBridge;
        });
    }

    /// <summary>
    /// Builds notes owned directly by a user: the owner type is None and no trade is linked, and
    /// the user is obtained through GetModelObject with the note's own unit of work.
    /// </summary>
    private static ModelObjectFactory<TradingNoteObject> CreateNoteFactory(
        UserObject userObject)
    {
        return new ModelObjectFactory<TradingNoteObject>(
            delegate(UnitOfWork work, object[] objects)
            {
                var tradingNoteObject = new TradingNoteObject(work);
                tradingNoteObject.UserObject =
                    GetModelObject<UserObject>(work, userObject);
                tradingNoteObject.TradingNoteOwnerType =
                    TradingNoteOwnerType.None;
                return tradingNoteObject;
            });
    }

    /// <summary>
    /// Follows the same steps as the user version but filters by close trade; the trade is captured
    /// and used only when the query first runs.
    /// </summary>
    private DeferredValue<IObjectRepository<TradingNoteObject>>
        InitXpoLazySessionTradingNotes(IUnitOfWorkProvider session,
            CloseTradeBaseObject closeTradeBaseObject)
    {
        return new DeferredValue<IObjectRepository<TradingNoteObject>>(() =>
        {
            var sessionLinqBridge =
                session.GetObjectsByCriteria<TradingNoteObject>(
                    work => IsUsedAtCloseTrade(work, closeTradeBaseObject));
            sessionLinqBridge.AddMapping(typeof(TradingNoteObject),
                CreateNoteFactory(closeTradeBaseObject)
            );
            sessionLinqBridge.ApplySort(
                nameof(TradingNoteObject.Oid),
                ListSortDirection.Descending
            );
            BindRefresh(sessionLinqBridge,
                new[] { ReloadRequestType.ReloadTradingNotes }
            );
            return sessionLinqBridge;
        });
    }

    private static ModelObjectFactory<TradingNoteObject> CreateNoteFactory(
        CloseTradeBaseObject closeTradeBaseObject)
    {
        return new ModelObjectFactory<TradingNoteObject>(
            delegate(UnitOfWork work, object[] objects)
            {
                // The close trade is resolved in the note's unit of work first because the note
                // copies its user from it, so the note's user always matches the trade's user;
                // CloseTrade as owner type marks which trade field is set.
                var closeTradeObject =
                    GetModelObject<CloseTradeBaseObject>(work,
                        closeTradeBaseObject);

                var tradingNoteObject = new TradingNoteObject(work);
                tradingNoteObject.UserObject = closeTradeObject.UserObject;
                tradingNoteObject.TradingNoteOwnerType =
                    TradingNoteOwnerType.CloseTrade;
                tradingNoteObject.CloseTradeBaseObject = closeTradeObject;
                return tradingNoteObject;
            });
    }

    private DeferredValue<IObjectRepository<TradingNoteObject>>
        InitXpoLazySessionTradingNotes(IUnitOfWorkProvider session,
            OpenTradeBaseObject openTradeBaseObject)
    {
        return new DeferredValue<IObjectRepository<TradingNoteObject>>(() =>
        {
            var sessionLinqBridge =
                session.GetObjectsByCriteria<TradingNoteObject>(
                    work => IsUsedAtOpenTrade(work, openTradeBaseObject));
            sessionLinqBridge.AddMapping(typeof(TradingNoteObject),
                CreateNoteFactory(openTradeBaseObject)
            );
            sessionLinqBridge.ApplySort(
                nameof(TradingNoteObject.Oid),
                ListSortDirection.Descending
            );
            BindRefresh(sessionLinqBridge,
                new[] { ReloadRequestType.ReloadTradingNotes }
            );
            return sessionLinqBridge;
        });
    }

    private static ModelObjectFactory<TradingNoteObject> CreateNoteFactory(
        OpenTradeBaseObject openTradeBaseObject)
    {
        return new ModelObjectFactory<TradingNoteObject>(
            delegate(UnitOfWork work, object[] objects)
            {
                // Mirrors the close-trade factory: the user comes from the open trade, the owner
                // type is OpenTrade, and only OpenTradeBaseObject is set.
                var openTradeObject =
                    GetModelObject<OpenTradeBaseObject>(work,
                        openTradeBaseObject);

                var tradingNoteObject = new TradingNoteObject(work);
                tradingNoteObject.UserObject = openTradeObject.UserObject;
                tradingNoteObject.TradingNoteOwnerType =
                    TradingNoteOwnerType.OpenTrade;
                tradingNoteObject.OpenTradeBaseObject = openTradeObject;
                return tradingNoteObject;
            });
    }

    /// <summary>
    /// Reading TradingNotesSession here builds the deferred repository on the first call, so the
    /// owner query runs now if no earlier access triggered it.
    /// </summary>
    public IModelHolder<TradingNoteObject> GetTradingNoteObjectSet()
    {
        return GetUnitOfWorkProvider().GetObjectSet<TradingNoteObject>(TradingNotesSession);
    }

    /// <summary>
    /// Both collection methods pass the same shared repository together with a parent note; the
    /// provider decides how nested and child collections differ.
    /// </summary>
    public IModelCollection<TradingNoteObject, TradingNoteObject> GetNestedTradingNoteCollection(
        TradingNoteObject tradingNoteObject)
    {
        return GetUnitOfWorkProvider().GetNestedCollection<TradingNoteObject, TradingNoteObject>(
            TradingNotesSession, tradingNoteObject);
    }

    public IObjectCollection<TradingNoteObject, TradingNoteObject> GetChildTradingNoteCollection(
        TradingNoteObject tradingNoteObject)
    {
        return GetUnitOfWorkProvider().GetChildCollection<TradingNoteObject, TradingNoteObject>(
            TradingNotesSession, tradingNoteObject);
    }


    /// <summary>
    /// Being static, it needs no provider instance; it passes the user, false, a fixed text and the
    /// note events straight to the writer.
    /// </summary>
    public static ChangeLogWriter<TradingNoteObject>
        CreateChangeLogWriter(UserObject userObject,
            IObjectEvents<TradingNoteObject> tradingNoteEvents
        )
    {
        return new ChangeLogWriter<TradingNoteObject>(userObject,
            false, "Lorem ipsum", tradingNoteEvents);
    }

    public override void OnRelevantChange()
    {
        // The repository is created only on first read, so checking HasValue avoids building the
        // query just to refresh it on a change nobody has viewed yet.
        if (_tradingNoteSessionBridge.HasValue())
        {
            TradingNotesSession.Refresh();
        }

        // Listeners are notified even when the repository was never created, so views bound to
        // this provider still learn of the change.
        RaiseChanged(this, EventArgs.Empty);
    }
}
