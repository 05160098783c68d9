/*
 * Keeps an edit record for every object reported by an event source, and makes display text for
 * model objects. Handlers for delete, save and modify events are registered weakly. Each event
 * finds or creates the ObjectEditState for the item's TemporaryKey, sets its mode and search text,
 * and copies the old and new values of its modified members. Members of referenced objects named
 * through AddFieldMapping go into nested entries. When the unit of work completes, the handlers
 * are unregistered, OnCommitting runs, Deleted entries are dropped, the rest are reset, and the
 * handlers are registered again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using Formula = PortfolioManager.DatabaseModel.Formula;
using ImportTransaction = PortfolioManager.DatabaseModel.ImportTransaction;
using TradingNote = PortfolioManager.DatabaseModel.TradingNote;

/// <summary>
/// Records pending edits per object, keyed by TemporaryKey, from delete, update and save events.
/// The record is pruned after each completed unit of work. Every member marked modified is
/// recorded except those listed in untrackedMemberNames, by default just Oid.
/// </summary>
public abstract class ObjectTrackerBase<T> where T : ModelObjectBase
{
    /// <summary>
    /// Supplies the item events and, through GetUnitOfWorkProvider, the provider whose completion
    /// event ends each recording cycle.
    /// </summary>
    private readonly IObjectEvents<T> observableCollection;
    /// <summary>
    /// Maps a reference member name to one member name of the referenced object that is left out. A
    /// mapped reference member is not recorded at the top level. Instead, the modified members of
    /// the object it points to go into nested entries under the reference member's name.
    /// </summary>
    private readonly Dictionary<string, string> expandedMemberMap;
    /// <summary>
    /// Handler instances are kept in fields so the very same objects are passed to RegisterListener
    /// and UnregisterListener, which lets detachEvents remove exactly what attachEvents added.
    /// </summary>
    private readonly WeakEventHandler<ValueEventArgs<T>> collectionDeletedHandler;
    private readonly WeakEventHandler<ValueEventArgs<T>> collectionModifiedHandler;
    private readonly WeakEventHandler<ValueEventArgs<T>> collectionSavedHandler;
    private readonly WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> transactionCompleteHandler;
    private readonly string name;

    /// <summary>
    /// One edit state per TemporaryKey. Entries survive completed units of work, with their values
    /// reset, unless their mode is Deleted when the completion event arrives.
    /// </summary>
    private readonly Dictionary<TemporaryKey, ObjectEditState<T>> mappedItems = new Dictionary<TemporaryKey, ObjectEditState<T>>();
    /// <summary>
    /// IsSkippedMember returns true for names in this set, so these members are never recorded
    /// even when modified.
    /// </summary>
    private readonly HashSet<string> untrackedMemberNames = new HashSet<string>{ nameof(ModelObjectBase.Oid)};

    /// <summary>
    /// Runs on completion after the handlers are detached and before any entry is removed or reset,
    /// so an override still sees the full record of the finished unit of work.
    /// </summary>
    protected abstract void OnCommitting();

    public abstract void Attach(T item);

    /// <summary>
    /// Registration happens inside the constructor, so events can reach the handlers before a
    /// derived constructor body has run.
    /// </summary>
    protected ObjectTrackerBase(string name, IObjectEvents<T> observableCollection)
    {
        this.name = name;
        this.observableCollection = observableCollection;
        this.expandedMemberMap = new Dictionary<string, string>();
        this.collectionDeletedHandler = new WeakEventHandler<ValueEventArgs<T>>(this.OnDeleted);
        this.collectionModifiedHandler = new WeakEventHandler<ValueEventArgs<T>>(this.OnUpdated);
        this.collectionSavedHandler = new WeakEventHandler<ValueEventArgs<T>>(this.OnSaved);
        this.transactionCompleteHandler = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>(this.transactionCompleteWeakEventHandler);
        // Must come after the four handler fields are assigned, because attachEvents passes those
        // instances to the weak event managers.
        this.attachEvents();
    }

    protected string GetStoreName()
    {
        return this.name;
    }

    /// <summary>
    /// Hands out the live dictionary, so callers see entries added, reset or removed later by the
    /// handlers and the completion step.
    /// </summary>
    protected IReadOnlyDictionary<TemporaryKey, ObjectEditState<T>> GetEntries()
    {
        return this.mappedItems;
    }

    /// <summary>
    /// Three listeners go on the object source (delete, save, modify) and one on its unit-of-work
    /// provider for completion.
    /// </summary>
    private void attachEvents()
    {
        TypedWeakEventManager<EventForwarder<T>, IObjectEvents<T>>.RegisterListener(this.observableCollection, this.collectionDeletedHandler);
        TypedWeakEventManager<ModelEventForwarder<T>, IObjectEvents<T>>.RegisterListener(this.observableCollection, this.collectionSavedHandler);
        TypedWeakEventManager<ItemChangedRelay<T>, IObjectEvents<T>>.RegisterListener(this.observableCollection, this.collectionModifiedHandler);
        TypedWeakEventManager<AfterChangeRelay, IUnitOfWorkProvider>.RegisterListener(this.observableCollection.GetUnitOfWorkProvider(), this.transactionCompleteHandler);
    }

    private void detachEvents()
    {
        TypedWeakEventManager<EventForwarder<T>, IObjectEvents<T>>.UnregisterListener(this.observableCollection, this.collectionDeletedHandler);
        TypedWeakEventManager<ModelEventForwarder<T>, IObjectEvents<T>>.UnregisterListener(this.observableCollection, this.collectionSavedHandler);
        TypedWeakEventManager<ItemChangedRelay<T>, IObjectEvents<T>>.UnregisterListener(this.observableCollection, this.collectionModifiedHandler);
        TypedWeakEventManager<AfterChangeRelay, IUnitOfWorkProvider>.UnregisterListener(this.observableCollection.GetUnitOfWorkProvider(), this.transactionCompleteHandler);
    }

    /// <summary>
    /// While the handlers are detached, events raised by OnCommitting or by Reset cannot reach
    /// OnDeleted, OnUpdated or OnSaved and so cannot add to the record being pruned.
    /// </summary>
    private void transactionCompleteWeakEventHandler(object sender, ValueEventArgs<IUnitOfWorkProvider> e)
    {
        this.detachEvents();
        this.OnCommitting();
        // Iterates over a ToList copy, because removing from a Dictionary while enumerating it
        // directly would throw.
        foreach (var pair in this.mappedItems.ToList())
        {
            // Deleted entries are dropped; every other entry is kept under its key and reset for
            // the next unit of work.
            if (pair.Value.GetMode() == SaveState.Deleted)
            {
                this.mappedItems.Remove(pair.Key);
            }
            else
            {
                pair.Value.Reset();
            }
        }
        this.attachEvents();
    }

    /// <summary>
    /// Each event overwrites the mode. For example, an item updated and then deleted in one unit of
    /// work ends as Deleted and is removed when the unit completes.
    /// </summary>
    protected virtual void OnDeleted(object sender, ValueEventArgs<T> e)
    {
        ObjectEditState<T> mappedObject = this.getOrAddMappedObject(e.GetValue());
        mappedObject.SetMode(SaveState.Deleted);
        string displayName;
        // Search text changes only when a display name can be built; if building it throws, the
        // previous text is kept.
        if (this.TryGetDisplayName(e.GetValue(), out displayName))
        {
            mappedObject.SetSearchText(displayName);
        }
        this.updateMappedObject(e.GetValue(), mappedObject);
    }

    /// <summary>
    /// Same steps as OnDeleted, with mode Updated.
    /// </summary>
    protected virtual void OnUpdated(object sender, ValueEventArgs<T> e)
    {
        ObjectEditState<T> mappedObject = this.getOrAddMappedObject(e.GetValue());
        mappedObject.SetMode(SaveState.Updated);
        string displayName;
        if (this.TryGetDisplayName(e.GetValue(), out displayName))
        {
            mappedObject.SetSearchText(displayName);
        }
        this.updateMappedObject(e.GetValue(), mappedObject);
    }

    /// <summary>
    /// Same steps as OnDeleted, with mode Saved.
    /// </summary>
    protected virtual void OnSaved(object sender, ValueEventArgs<T> e)
    {
        ObjectEditState<T> mappedObject = this.getOrAddMappedObject(e.GetValue());
        mappedObject.SetMode(SaveState.Saved);
        string displayName;
        if (this.TryGetDisplayName(e.GetValue(), out displayName))
        {
            mappedObject.SetSearchText(displayName);
        }
        this.updateMappedObject(e.GetValue(), mappedObject);
    }

    /// <summary>
    /// The first event for a TemporaryKey creates a state around that item. Later events reuse that
    /// state, even if they come from another instance with the same key.
    /// </summary>
    private ObjectEditState<T> getOrAddMappedObject(T item)
    {
        ObjectEditState<T> mappedObject;
        if (!this.mappedItems.TryGetValue(item.TemporaryKey, out mappedObject))
        {
            mappedObject = new ObjectEditState<T>(item);
            this.mappedItems.Add(item.TemporaryKey, mappedObject);
        }
        return mappedObject;
    }

    /// <summary>
    /// First pass: every member of the item that is neither a mapped reference nor skipped goes
    /// into the flat entries. Second pass: each mapped reference is read, and if it holds a
    /// PersistentBase, that object's modified members are recorded under the reference name. The
    /// mapped excluded name and any skipped member are left out. For example,
    /// AddFieldMapping("Currency", "Name") records the Currency object's modified members except
    /// Name under the nested key "Currency".
    /// </summary>
    private void updateMappedObject(T item, ObjectEditState<T> mappedObject)
    {
        foreach (var member in item.ClassInfo.Members)
        {
            if (!this.expandedMemberMap.ContainsKey(member.Name) && 
                !this.IsSkippedMember(item, member))
            {
                AddValueToMappedObject(item, member, mappedObject.GetEntries());
            }
        }
        foreach (var pair in this.expandedMemberMap)
        {
            var memberInfo = item.ClassInfo.GetMember(pair.Key);
            var modelObject = memberInfo.GetValue(item) as DevExpress.Xpo.PersistentBase;
            // A null reference, or a value that is not a PersistentBase, adds nothing and creates
            // no nested map.
            if (modelObject != null)
            {
                Dictionary<string, ValueChange> expandedMemberMap;
                // The nested map for a reference member is created on first use and reused by
                // later events, so values accumulate per member name.
                if (!mappedObject.GetNestedEntries().TryGetValue(pair.Key, out expandedMemberMap))
                {
                    expandedMemberMap = new Dictionary<string, ValueChange>();
                    mappedObject.GetNestedEntries().Add(pair.Key, expandedMemberMap);
                }
                foreach (var expandedMemberInfo in modelObject.ClassInfo.Members)
                {
                    if (pair.Value != expandedMemberInfo.Name)
                    {
                        if (!this.IsSkippedMember(modelObject, expandedMemberInfo))
                        {
                            AddValueToMappedObject(modelObject, expandedMemberInfo, expandedMemberMap);
                        }
                    }
                }
            }
        }
    }

    public bool IsSkippedMember(DevExpress.Xpo.PersistentBase item, DevExpress.Xpo.Metadata.XPMemberInfo memberInfo)
    {
        if (memberInfo.IsPersistent && !memberInfo.IsAssociationList && !memberInfo.IsAutoGenerate && memberInfo.GetModified(item))
        {
            return this.untrackedMemberNames.Contains(memberInfo.Name);
        }
        return true;
    }

    /// <summary>
    /// Indexer assignment overwrites an earlier change for the same member name. After several
    /// events only the latest old/new pair is kept, with the old value taken from GetOldValue each
    /// time.
    /// </summary>
    private static void AddValueToMappedObject(DevExpress.Xpo.PersistentBase item, DevExpress.Xpo.Metadata.XPMemberInfo memberInfo, Dictionary<string, ValueChange> mappedValueMap)
    {
        object oldValue = memberInfo.GetOldValue(item);
        object newValue = memberInfo.GetValue(item);
        ValueChange valueChange = new ValueChange(oldValue, newValue);
        mappedValueMap[memberInfo.Name] = valueChange;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if memberName is already mapped. The mapping takes
    /// effect from the next recorded event onward.
    /// </summary>
    public void AddFieldMapping(string memberName, string expandedMemberName)
    {
        this.expandedMemberMap.Add(memberName, expandedMemberName);
    }

    /// <summary>
    /// Creates the item's edit state if no event has yet. It then stores under associationName a
    /// child writer that is given this tracker, the item, the association member name and the child
    /// event source.
    /// </summary>
    public void AddAssociation<AssociationT>(T item, string associationName, string associationMemberName, IObjectEvents<AssociationT> associationItems) where AssociationT : ModelObjectBase
    {
        ObjectEditState<T> mappedObject = this.getOrAddMappedObject(item);
        ChildChangeLogWriter<T, AssociationT> mappedCollection = new ChildChangeLogWriter<T, AssociationT>(item, this, associationMemberName, associationItems);
        mappedObject.GetGroups().Add(associationName, mappedCollection);
    }

    /// <summary>
    /// Does nothing when no state exists for the item's key; unlike AddAssociation, it never
    /// creates one.
    /// </summary>
    public void RemoveAssociation(T item, string associationName)
    {
        ObjectEditState<T> mappedObject;
        if (this.mappedItems.TryGetValue(item.TemporaryKey, out mappedObject))
        {
            mappedObject.GetGroups().Remove(associationName);
        }
    }

    /// <summary>
    /// Null, strings and primitive types come back unchanged. Enums become their cached display
    /// text, and model objects become their display name, or an empty string when building it
    /// throws. Everything else becomes ToString text; for example, a decimal is not primitive, so
    /// 1.5m comes back as its ToString string.
    /// </summary>
    protected object FormatValue(object value)
    {
        if (value == null)
        {
            return value;
        }
        else
        {
            if (value is string)
            {
                return value;
            }
            var type = value.GetType();
            if (type.IsPrimitive)
            {
                return value;
            }
            if (type.IsEnum)
            {
                var enumValue = (Enum)value;
                var evaluatedEnumValue = EnumDisplayCache.GetEnumDisplay(enumValue);
                return evaluatedEnumValue.Display;
            }
            if (typeof(ModelObjectBase).IsAssignableFrom(type))
            {
                var modelObject = (ModelObjectBase)value;
                string representation;
                if (this.TryGetDisplayName(modelObject, out representation))
                {
                    return representation;
                }
                else
                {
                    return string.Empty;
                }
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// Any exception from GetStringRepresentation, such as a missing related object or an unhandled
    /// enum value, is turned into false with a null representation.
    /// </summary>
    protected bool TryGetDisplayName(ModelObjectBase item, out string representation)
    {
        try
        {
            representation = this.GetStringRepresentation(item);
            return true;
        }
        catch (Exception)
        {
            representation = null;
            return false;
        }
    }

    /// <summary>
    /// Uses an IsAssignableFrom chain, so a derived type takes its base's branch. The first
    /// matching check in this order wins, and a type matching none falls back to ToString.
    /// </summary>
    private string GetStringRepresentation(ModelObjectBase item)
    {
        var type = item.GetType();
        if (typeof(UserObject).IsAssignableFrom(type))
        {
            return ((UserObject)item).Name;
        }
        if (typeof(LayoutObject).IsAssignableFrom(type))
        {
            return ((LayoutObject)item).Name;
        }
        else if (typeof(LayoutCategoryObject).IsAssignableFrom(type))
        {
            return ((LayoutCategoryObject)item).Identifier;
        }
        else if (typeof(AccountObject).IsAssignableFrom(type))
        {
            var accountObject = (AccountObject)item;
            return $"{accountObject.Name} <{accountObject.CurrencyObject.Code}>";
        }
        else if (typeof(AccountTransactionObject).IsAssignableFrom(type))
        {
            var accountTransaction = (AccountTransactionObject)item;
            // Debit and Credit give the same format; any other value throws, which
            // TryGetDisplayName turns into false.
            switch (accountTransaction.AccountTransactionType)
            {
                case AccountTransactionType.Debit:
                    return $"{accountTransaction.AccountTransactionType} <{accountTransaction.Amount}> ({accountTransaction.AccountObject.Name}) [{accountTransaction.TransactionDate}]";
                case AccountTransactionType.Credit:
                    return $"{accountTransaction.AccountTransactionType} <{accountTransaction.Amount}> ({accountTransaction.AccountObject.Name}) [{accountTransaction.TransactionDate}]";
                default:
                    throw new InvalidEnumException(accountTransaction.AccountTransactionType, nameof(AccountTransactionType));
            }
        }
        else if (typeof(PayoutObject).IsAssignableFrom(type))
        {
            var payout = (PayoutObject)item;
            return $"Payout <{payout.Amount}> <{payout.AccountObject.Name}>";
        }
        else if (typeof(CurrencyObject).IsAssignableFrom(type))
        {
            var currencyObject = (CurrencyObject)item;
            return $"{currencyObject.Name} <{currencyObject.Code}>";
        }
        else if (typeof(CurrencyConversionRateObject).IsAssignableFrom(type))
        {
            var currencyConversionRateObject = (CurrencyConversionRateObject)item;
            return $"{currencyConversionRateObject.SourceCurrencyObject.Code} <{currencyConversionRateObject.TargetCurrencyObject.Code}> <{currencyConversionRateObject.ConversionRate}>";
        }
        else if (typeof(TickerBaseObject).IsAssignableFrom(type))
        {
            return ((TickerBaseObject)item).Symbol;
        }
        else if (typeof(MarketObject).IsAssignableFrom(type))
        {
            var marketObject = (MarketObject)item;
            // Ordinary markets include the currency code, FX markets show only the name, and other
            // values throw.
            switch (marketObject.MarketType)
            {
                case MarketType.Ordinary:
                    return $"{marketObject.Name} <{marketObject.CurrencyObject.Code}>";
                case MarketType.FX:
                    return marketObject.Name;
                default:
                    throw new InvalidEnumException(marketObject.MarketType, nameof(MarketType));
            }
        }
        else if (typeof(MarketTradingHoursTemplateObject).IsAssignableFrom(type))
        {
            return ((MarketTradingHoursTemplateObject)item).Name;
        }
        else if (typeof(MarketTradingHoursPeriodObject).IsAssignableFrom(type))
        {
            var marketTradingHours = (MarketTradingHoursPeriodObject)item;
            return $"{marketTradingHours.StartDayOfWeek} [{marketTradingHours.StartTime}] - {marketTradingHours.EndDayOfWeek} [{marketTradingHours.EndTime}]";
        }
        else if (typeof(BrokerageFormulaObject).IsAssignableFrom(type))
        {
            return ((BrokerageFormulaObject)item).Name;
        }
        else if (typeof(TradeExpenseFormulaObject).IsAssignableFrom(type))
        {
            return ((TradeExpenseFormulaObject)item).Name;
        }
        else if (typeof(TradingNote.TradingNoteObject).IsAssignableFrom(type))
        {
            return ((TradingNote.TradingNoteObject)item).Title;
        }
        else if (typeof(Formula.FormulaObject).IsAssignableFrom(type))
        {
            return ((Formula.FormulaObject)item).Name;
        }
        else if (typeof(Formula.ParameterObject).IsAssignableFrom(type))
        {
            return ((Formula.ParameterObject)item).Name;
        }
        else if (typeof(Formula.IncludeObject).IsAssignableFrom(type))
        {
            return ((Formula.IncludeObject)item).Name;
        }
        else if (typeof(InstrumentFormulaObject).IsAssignableFrom(type))
        {
            return ((InstrumentFormulaObject)item).Name;
        }
        else if (typeof(OutputFieldFormulaObject).IsAssignableFrom(type))
        {
            return ((OutputFieldFormulaObject)item).Name;
        }
        else if (typeof(ImportTransaction.CsvDataTemplateObject).IsAssignableFrom(type))
        {
            return ((ImportTransaction.CsvDataTemplateObject)item).Name;
        }
        else if (typeof(ImportTransaction.CsvDataColumnObject).IsAssignableFrom(type))
        {
            var column = (ImportTransaction.CsvDataColumnObject)item;
            var displayName = EnumDisplayCache.GetEnumDisplay(column.FieldType).Display;
            // Shows the column by name when UseColumnName is set, otherwise by its index in
            // brackets, each followed by the field type's display text.
            if (column.UseColumnName)
            {
                return $"{column.ColumnName} ({displayName})";
            }
            else
            {
                return $"[{column.ColumnIndex}] ({displayName})";
            }
        }
        else if (typeof(TradeGroupObject).IsAssignableFrom(type))
        {
            return ((TradeGroupObject)item).Name;
        }
        else if (typeof(TradeGroupUnionObject).IsAssignableFrom(type))
        {
            return ((TradeGroupUnionObject)item).Name;
        }
        else if (typeof(WatchListObject).IsAssignableFrom(type))
        {
            return ((WatchListObject)item).Name;
        }
        else if (typeof(SymbolObject).IsAssignableFrom(type))
        {
            return ((SymbolObject)item).TickerSymbol;
        }
        else if (typeof(CustomGridObject).IsAssignableFrom(type))
        {
            return ((CustomGridObject)item).Name;
        }
        else if (typeof(CustomGridColumnObject).IsAssignableFrom(type))
        {
            return ((CustomGridColumnObject)item).Name;
        }
        else if (typeof(CurrencyConversionMapObject).IsAssignableFrom(type))
        {
            var currencyConversionMap = (CurrencyConversionMapObject)item;
            return $"{currencyConversionMap.SourceCurrencyObject.Code} + {currencyConversionMap.TargetCurrencyObject.Code}";
        }
        else if (typeof(AlertObject).IsAssignableFrom(type))
        {
            return ((AlertObject)item).Name;
        }
        else if (typeof(OpenTradeBaseObject).IsAssignableFrom(type))
        {
            var openTradeObject = (OpenTradeBaseObject)item;
            return $"({openTradeObject.CurrentOpenTradeQuantityObject.Quantity} @ {openTradeObject.CurrentOpenTradeQuantityObject.Price}) {openTradeObject.TickerBaseObject.Symbol}";
        }
        else if (typeof(CloseTradeBaseObject).IsAssignableFrom(type))
        {
            var closeTradeObject = (CloseTradeBaseObject)item;
            // Sums quantities over all close quantity objects. For example, quantities 10 and 5 at
            // price 2 on symbol ABC give "(15 @ 2) ABC".
            return $"({closeTradeObject.CloseTradeQuantityObjects.Sum(quantity => quantity.Quantity)} @ {closeTradeObject.Price}) {closeTradeObject.TickerBaseObject.Symbol}";
        }
        else if (typeof(TradeExpenseObject).IsAssignableFrom(type))
        {
            return ((TradeExpenseObject)item).Name;
        }
        else if (typeof(IncomeBaseObject).IsAssignableFrom(type))
        {
            var incomeObject = (IncomeBaseObject)item;
            return $"({incomeObject.RatePerUnit} on {incomeObject.IncomePaymentDate}) {incomeObject.StockTickerObject.Symbol}";
        }
        return item.ToString();
    }
}
