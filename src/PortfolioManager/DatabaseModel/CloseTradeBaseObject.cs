/*
 * Models a closing (sell) trade as a persistent XPO object whose closed amount is split across
 * CloseTradeQuantityObject rows, each pointing at the open-trade quantity it closes. Stored fields
 * change only through SetPropertyValue, so every assignment raises change notification and marks
 * the object dirty in its UnitOfWork. The derived values FirstOpenTradeBaseObject and
 * QuantityWithPendingExcluded are criteria aliases that XPO evaluates over those rows, not stored
 * columns. The static Fields instance builds typed criteria operands for queries over these
 * properties. Subclasses only have to say which InstrumentType they close.
 */
namespace PortfolioManager.DatabaseModel {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo.Metadata;
    using DevExpress.Xpo.DB;
    
    
    public abstract class CloseTradeBaseObject : ModelObjectBase, ITradeObject, System.ComponentModel.INotifyPropertyChanged {
        protected CloseTradeBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        
        private ModelKey<CloseTradeBaseObject> typeSafeId;
        
        private UserObject userObject;
        
        private TickerBaseObject tickerBaseObject;
        
        private AccountObject accountObject;
        
        private CurrencyConversionRateObject currencyConversionRateObject;
        
        private bool isPending;
        
        private decimal price;
        
        private System.DateTime transactionDateTime;
        
        /// <summary>
        /// Each concrete subclass returns a fixed instrument kind; NonPersistent keeps it out of
        /// the table, so it cannot be used in database-side criteria.
        /// </summary>
        [NonPersistentAttribute()]
        public abstract InstrumentType InstrumentType {
            get;
        }
        
        /// <summary>
        /// Created with no property name, so the operands it builds are paths rooted at this class,
        /// for example "IsPending" rather than "X.IsPending".
        /// </summary>
        private static readonly CloseTradeBaseObject.FieldsClass fields = new CloseTradeBaseObject.FieldsClass();
        
        /// <summary>
        /// XPO calls this only for objects created in code, not for ones loaded from the database,
        /// so these defaults never overwrite stored values. The trade starts not pending, at price
        /// zero and stamped with the local clock time.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            this.IsPending = false;
            this.Price = System.Decimal.Zero;
            this.TransactionDateTime = System.DateTime.Now;
        }
        
        [NonPersistentAttribute()]
        public ModelKey<CloseTradeBaseObject> TypeSafeCloseTradeBaseObjectID {
            // Built once on first read by converting this object to a ModelKey, then cached, so
            // repeated reads return the same key instance.
            get {
                if (((object)this.typeSafeId == null)) {
                    this.typeSafeId = ((ModelKey<CloseTradeBaseObject>)(this));
                }
                return this.typeSafeId;
            }
        }
        
        /// <summary>
        /// Every closing trade is a sale; there is no field or setter, so this value cannot vary
        /// per object.
        /// </summary>
        public TradeTransactionType TradeTransactionType {
            get {
                return TradeTransactionType.Sell;
            }
        }
        
        [AssociationAttribute("UserObject-CloseTradeBaseObjects")]
        public UserObject UserObject {
            get {
                return this.userObject;
            }
            set {
                base.SetPropertyValue<UserObject>("UserObject", ref this.userObject, value);
            }
        }
        
        /// <summary>
        /// ExplicitLoading makes XPO fetch the referenced ticker in the same query that loads this
        /// object, avoiding one extra round trip per trade when lists are loaded.
        /// </summary>
        [ExplicitLoadingAttribute()]
        [AssociationAttribute("TickerBaseObject-CloseTradeBaseObjects")]
        public TickerBaseObject TickerBaseObject {
            get {
                return this.tickerBaseObject;
            }
            set {
                base.SetPropertyValue<TickerBaseObject>("TickerBaseObject", ref this.tickerBaseObject, value);
            }
        }
        
        [ExplicitLoadingAttribute()]
        [AssociationAttribute("AccountObject-CloseTradeBaseObjects")]
        public AccountObject AccountObject {
            get {
                return this.accountObject;
            }
            set {
                base.SetPropertyValue<AccountObject>("AccountObject", ref this.accountObject, value);
            }
        }
        
        /// <summary>
        /// Picks the quantity row with the smallest Oid and returns its open trade. For example,
        /// with rows Oid 7 and Oid 12, row 7's open trade is returned. The result depends on
        /// insertion order via Oid, not on trade dates.
        /// </summary>
        [PersistentAliasAttribute("CloseTradeQuantityObjects[Oid = ^.CloseTradeQuantityObjects.Min(Oid)].Single(OpenTradeQu" +
            "antityObject.OpenTradeBaseObject)")]
        public OpenTradeBaseObject FirstOpenTradeBaseObject {
            get {
                return ((OpenTradeBaseObject)(this.EvaluateAlias("FirstOpenTradeBaseObject")));
            }
        }
        
        [ExplicitLoadingAttribute()]
        [AggregatedAttribute()]
        public CurrencyConversionRateObject CurrencyConversionRateObject {
            get {
                return this.currencyConversionRateObject;
            }
            set {
                // The equality check skips the helper call and the OnChanged event when the same
                // rate object is assigned again.
                if ((false == object.Equals(this.currencyConversionRateObject, value))) {
                    CurrencyConversionRateObject old = this.currencyConversionRateObject;
                    // The helper receives this trade and the name "CloseTradeBaseObject" together
                    // with the new value; because the rate is Aggregated, XPO deletes it along
                    // with this trade.
                    PersistenceHelper.SetReference<CurrencyConversionRateObject, CloseTradeBaseObject>(this, ref this.currencyConversionRateObject, "CloseTradeBaseObject", value);
                    this.OnChanged("CurrencyConversionRateObject", old, value);
                }
            }
        }
        
        [AssociationAttribute("CloseTradeBaseObject-TradingNoteObjects")]
        [AggregatedAttribute()]
        public System.Collections.Generic.IList<TradingNote.TradingNoteObject> TradingNoteObjects {
            get {
                return base.GetList<TradingNote.TradingNoteObject>("TradingNoteObjects");
            }
        }
        
        [ExplicitLoadingAttribute()]
        [AssociationAttribute("CloseTradeBaseObject-TradeExpenseObjects")]
        [AggregatedAttribute()]
        public System.Collections.Generic.IList<TradeExpenseObject> TradeExpenseObjects {
            get {
                return base.GetList<TradeExpenseObject>("TradeExpenseObjects");
            }
        }
        
        /// <summary>
        /// Aggregated, so the quantity rows are deleted with the trade, and both alias properties
        /// below compute their results from this list.
        /// </summary>
        [ExplicitLoadingAttribute()]
        [AssociationAttribute("CloseTradeBaseObject-CloseTradeQuantityObjects")]
        [AggregatedAttribute()]
        public System.Collections.Generic.IList<CloseTradeQuantityObject> CloseTradeQuantityObjects {
            get {
                return base.GetList<CloseTradeQuantityObject>("CloseTradeQuantityObjects");
            }
        }
        
        [IndexedAttribute()]
        public bool IsPending {
            get {
                return this.isPending;
            }
            set {
                base.SetPropertyValue<bool>("IsPending", ref this.isPending, value);
            }
        }
        
        /// <summary>
        /// decimal(18, 10) keeps 10 fractional digits and 8 integer digits, so prices up to
        /// 99,999,999.9999999999 fit the column.
        /// </summary>
        [DbTypeAttribute("decimal(18, 10)")]
        public decimal Price {
            get {
                return this.price;
            }
            set {
                base.SetPropertyValue<decimal>("Price", ref this.price, value);
            }
        }
        
        /// <summary>
        /// Sums only rows whose open trade is neither pending nor income-pending. For example, rows
        /// of 5 (settled open trade) and 3 (pending open trade) give 5.
        /// </summary>
        [PersistentAliasAttribute("CloseTradeQuantityObjects[OpenTradeQuantityObject.OpenTradeBaseObject.IsPending = f" +
            "alse AND OpenTradeQuantityObject.OpenTradeBaseObject.IsIncomePending = false].Su" +
            "m(Quantity)")]
        public decimal QuantityWithPendingExcluded {
            get {
                // Convert.ToDecimal turns a null alias result into 0 instead of throwing.
                return Convert.ToDecimal(this.EvaluateAlias("QuantityWithPendingExcluded"));
            }
        }
        
        /// <summary>
        /// The converter stores values as UTC and returns local time when reading, so the local
        /// DateTime.Now set at construction round-trips correctly. The index supports date-range
        /// queries.
        /// </summary>
        [ValueConverterAttribute(typeof(DevExpress.Xpo.Metadata.UtcDateTimeConverter))]
        [IndexedAttribute()]
        public System.DateTime TransactionDateTime {
            get {
                return this.transactionDateTime;
            }
            set {
                base.SetPropertyValue<System.DateTime>("TransactionDateTime", ref this.transactionDateTime, value);
            }
        }
        
        public static CloseTradeBaseObject.FieldsClass Fields {
            get {
                return CloseTradeBaseObject.fields;
            }
        }
        
        /// <summary>
        /// Each property wraps a nested path name, so chaining on a nested instance yields dotted
        /// criteria paths such as "TickerBaseObject.X".
        /// </summary>
        public sealed class FieldsClass : ModelObjectBase.FieldsClass {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            
            public ModelObjectBase.FieldsClass UserObject {
                get {
                    return new ModelObjectBase.FieldsClass(this.GetNestedName("UserObject"));
                }
            }
            
            public TickerBaseObject.FieldsClass TickerBaseObject {
                get {
                    return new TickerBaseObject.FieldsClass(this.GetNestedName("TickerBaseObject"));
                }
            }
            
            public ModelObjectBase.FieldsClass AccountObject {
                get {
                    return new ModelObjectBase.FieldsClass(this.GetNestedName("AccountObject"));
                }
            }
            
            public ModelObjectBase.FieldsClass BrokerageFormulaObject {
                get {
                    return new ModelObjectBase.FieldsClass(this.GetNestedName("BrokerageFormulaObject"));
                }
            }
            
            public ModelObjectBase.FieldsClass CurrencyConversionRateObject {
                get {
                    return new ModelObjectBase.FieldsClass(this.GetNestedName("CurrencyConversionRateObject"));
                }
            }
            
            public OperandProperty TradeExpenseObjects {
                get {
                    return new OperandProperty(this.GetNestedName("TradeExpenseObjects"));
                }
            }
            
            public OperandProperty CloseTradeQuantityObjects {
                get {
                    return new OperandProperty(this.GetNestedName("CloseTradeQuantityObjects"));
                }
            }
            
            public OperandProperty IsPending {
                get {
                    return new OperandProperty(this.GetNestedName("IsPending"));
                }
            }
            
            /// <summary>
            /// Exposed as ExitPrice but resolves to the persisted "Price" column.
            /// </summary>
            public OperandProperty ExitPrice {
                get {
                    return new OperandProperty(this.GetNestedName("Price"));
                }
            }
            
            public OperandProperty Quantity {
                get {
                    return new OperandProperty(this.GetNestedName("Quantity"));
                }
            }
            
            public OperandProperty TransactionDateTime {
                get {
                    return new OperandProperty(this.GetNestedName("TransactionDateTime"));
                }
            }
        }
    }
}
