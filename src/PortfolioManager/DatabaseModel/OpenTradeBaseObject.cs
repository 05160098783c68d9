/*
 * Defines the abstract persistent record for an opening (buy-side) trade that concrete trade types
 * derive from, stored and queried through XPO. A new instance starts as not pending and stamped
 * with the current time. It links to the owning user, ticker, account and brokerage formula, and
 * owns aggregated child collections such as quantity records, notes, expenses and trade-group
 * links. Calculated properties are persistent aliases evaluated by XPO, so they also work inside
 * server-side criteria. The nested FieldsClass builds typed criteria paths to these properties for
 * queries.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace PortfolioManager.DatabaseModel
{
    public abstract class OpenTradeBaseObject : ModelObjectBase, ITradeObject
    {
        protected OpenTradeBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// XPO runs this only when a new object is created, not when an existing one is loaded, so
        /// these defaults never overwrite stored values. The timestamp is local time and passes
        /// through the converter declared on TransactionDateTime when saved.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            this.IsPending = false;

            this.TransactionDateTime = DateTime.Now;
        }

        /// <summary>
        /// Used to set a typesafe OpenTradeBaseObject for <see cref="ModelKey{T}"/>.
        /// </summary>
        [NonPersistent]
        public ModelKey<OpenTradeBaseObject> TypeSafeOpenTradeBaseObjectID
        {
            // The key is built once from this instance through the type's implicit conversion and
            // then cached for the object's lifetime. It is not persisted, so a reloaded object
            // builds its own.
            get
            {
                if (this._TypeSafeOpenTradeBaseObjectID == null)
                {
                    this._TypeSafeOpenTradeBaseObjectID = this;
                }

                return this._TypeSafeOpenTradeBaseObjectID;
            }
        }
        private ModelKey<OpenTradeBaseObject> _TypeSafeOpenTradeBaseObjectID;

        /// <summary>
        /// Fixed to Buy for every opening trade, whatever the PositionType.
        /// </summary>
        public TradeTransactionType TradeTransactionType => TradeTransactionType.Buy;

        [NonPersistent]
        public abstract InstrumentType InstrumentType { get; }

        [Indexed]
        public PositionType PositionType
        {
            get => this._PositionType;
            set => SetPropertyValue(nameof(this.PositionType), ref this._PositionType, value);
        }
        private PositionType _PositionType;

        [Association("UserObject-OpenTradeBaseObjects")]
        public UserObject UserObject
        {
            get => this._UserObject;
            set => SetPropertyValue(nameof(this.UserObject), ref this._UserObject, value);
        }
        private UserObject _UserObject;

        /// <summary>
        /// Explicit loading lets XPO fetch the ticker together with the trade rather than with a
        /// separate query on first access.
        /// </summary>
        [Association("TickerBaseObject-OpenTradeBaseObjects"), ExplicitLoading]
        public TickerBaseObject TickerBaseObject
        {
            get => this._TickerBaseObject;
            set => SetPropertyValue(nameof(this.TickerBaseObject), ref this._TickerBaseObject, value);
        }
        private TickerBaseObject _TickerBaseObject;

        /// <summary>
        /// Aggregated children belong to this trade and are deleted together with it.
        /// </summary>
        [Aggregated, Association("OpenTradeBaseObject-AssignedIncomeQuantityObjects")]
        public IList<AssignedIncomeQuantityObject> AssignedIncomeQuantityObjects => GetList<AssignedIncomeQuantityObject>(nameof(this.AssignedIncomeQuantityObjects));

        [Aggregated, Association("OpenTradeBaseObject-TradingNoteObjects")]
        public IList<TradingNote.TradingNoteObject> TradingNoteObjects => GetList<TradingNote.TradingNoteObject>(nameof(this.TradingNoteObjects));

        [Aggregated, Association("OpenTradeBaseObject-OpenTradeQuantityObjects")]
        public IList<OpenTradeQuantityObject> OpenTradeQuantityObjects => GetList<OpenTradeQuantityObject>(nameof(this.OpenTradeQuantityObjects));
        /// <summary>
        /// Selects the quantity record whose Order equals the smallest Order in this trade's own
        /// collection (the ^. prefix refers back to this trade). For example, with Orders 1, 2 and
        /// 3 this returns the record with Order 1 and CurrentOpenTradeQuantityObject returns Order
        /// 3. With a single record, both aliases return it.
        /// </summary>
        [PersistentAlias(nameof(OpenTradeQuantityObjects) + "[" + nameof(OpenTradeQuantityObject.Order) + "=^." + nameof(OpenTradeQuantityObjects) + "." + "Min" + "(" + nameof(OpenTradeQuantityObject.Order) + ")].Single()")]
        public OpenTradeQuantityObject OriginalOpenTradeQuantityObject => (OpenTradeQuantityObject)EvaluateAlias(nameof(this.OriginalOpenTradeQuantityObject));

        [PersistentAlias(nameof(OpenTradeQuantityObjects) + "[" + nameof(OpenTradeQuantityObject.Order) + "=^." + nameof(OpenTradeQuantityObjects) + "." + "Max" + "(" + nameof(OpenTradeQuantityObject.Order) + ")].Single()")]
        public OpenTradeQuantityObject CurrentOpenTradeQuantityObject => (OpenTradeQuantityObject)EvaluateAlias(nameof(this.CurrentOpenTradeQuantityObject));

        [Association("AccountObject-OpenTradeBaseObjects"), ExplicitLoading]
        public AccountObject AccountObject
        {
            get => this._AccountObject;
            set => SetPropertyValue(nameof(this.AccountObject), ref this._AccountObject, value);
        }
        private AccountObject _AccountObject;

        [Association("BrokerageFormulaObject-OpenTradeBaseObjects")]
        public BrokerageFormulaObject BrokerageFormulaObject
        {
            get => this._BrokerageFormulaObject;
            set => SetPropertyValue(nameof(this.BrokerageFormulaObject), ref this._BrokerageFormulaObject, value);
        }
        private BrokerageFormulaObject _BrokerageFormulaObject;

        /// <summary>
        /// A one-to-one aggregated reference rather than an association. The setter acts only when
        /// the value really changes, which avoids redundant change notifications. It captures the
        /// old value before PersistenceHelper.SetReference overwrites the field, passing it the
        /// counterpart property name OpenTradeBaseObject so the rate object's side of the link is
        /// handled there, and then raises OnChanged with both values.
        /// </summary>
        [Aggregated, ExplicitLoading]
        public CurrencyConversionRateObject CurrencyConversionRateObject
        {
            get => this._CurrencyConversionRateObject;
            set
            {
                if (!EqualityComparer<CurrencyConversionRateObject>.Default.Equals(this._CurrencyConversionRateObject, value))
                {
                    CurrencyConversionRateObject oldValue = this._CurrencyConversionRateObject;
                    PersistenceHelper.SetReference<CurrencyConversionRateObject, OpenTradeBaseObject>(this, ref this._CurrencyConversionRateObject, nameof(CurrencyConversionRateObject.OpenTradeBaseObject), value);
                    OnChanged(nameof(this.CurrencyConversionRateObject), oldValue, value);
                }
            }
        }
        private CurrencyConversionRateObject _CurrencyConversionRateObject;

        [Aggregated, ExplicitLoading, Association("OpenTradeBaseObject-TradeExpenseObjects")]
        public IList<TradeExpenseObject> TradeExpenseObjects => GetList<TradeExpenseObject>(nameof(this.TradeExpenseObjects));

        /// <summary>
        /// Many-to-many view over the link objects below, resolved through each link's
        /// TradeGroupObject. The setter does not replace the list; it hands the existing
        /// XPO-managed collection and the new value to ListExtensions.SyncByOid.
        /// </summary>
        [ManyToManyAlias(nameof(TradeGroupToOpenTradeLinkObjects), nameof(TradeGroupToOpenTradeLinkObject.TradeGroupObject))]
        public IList<TradeGroupObject> TradeGroupObjects { get => GetList<TradeGroupObject>(nameof(this.TradeGroupObjects)); set => ListExtensions.SyncByOid<TradeGroupObject>(this.TradeGroupObjects, value); }
        [Association("OpenTradeBaseObject-TradeGroupToOpenTradeLinkObjects"), Aggregated]
        public IList<TradeGroupToOpenTradeLinkObject> TradeGroupToOpenTradeLinkObjects => GetList<TradeGroupToOpenTradeLinkObject>(nameof(this.TradeGroupToOpenTradeLinkObjects));

        /// <summary>
        /// The criteria upcast treats this trade as an OpenShareTradeObject to reach
        /// IncomeBaseObject. The result is true only when that reference is set, marking a trade
        /// that reinvests income.
        /// </summary>
        [PersistentAlias("not(<" + nameof(OpenShareTradeObject) + ">IncomeBaseObject is null)")]
        public bool IsIncomeReinvestment => (bool)EvaluateAlias(nameof(this.IsIncomeReinvestment));

        /// <summary>
        /// Iif guards the upcast so that trades that are not reinvestments always report false
        /// instead of reading through a missing income object.
        /// </summary>
        [PersistentAlias("Iif(" + nameof(IsIncomeReinvestment) + ", <" + nameof(OpenShareTradeObject) + ">IncomeBaseObject.IsPending, false)")]
        public bool IsIncomePending => (bool)EvaluateAlias(nameof(this.IsIncomePending));

        /// <summary>
        /// Indexed because pending and settled trades are filtered on this flag. New objects start
        /// as false in AfterConstruction.
        /// </summary>
        [Indexed]
        public bool IsPending
        {
            get => this._IsPending;
            set => SetPropertyValue(nameof(this.IsPending), ref this._IsPending, value);
        }
        private bool _IsPending;

        [Indexed, ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime TransactionDateTime
        {
            get => this._TransactionDateTime;
            set => SetPropertyValue(nameof(this.TransactionDateTime), ref this._TransactionDateTime, value);
        }
        private DateTime _TransactionDateTime;

        /// <summary>
        /// Hides the base Fields so queries rooted at this type get the trade-specific paths. This
        /// shared instance is built with the parameterless constructor as the root.
        /// </summary>
        public static new FieldsClass Fields { get; } = new FieldsClass();

        public new sealed class FieldsClass : ModelObjectBase.FieldsClass
        {
            public FieldsClass()
            {
            }

            /// <summary>
            /// The propertyName constructor is used when this class is reached through another
            /// object's path, so GetNestedName prefixes each member name with that path.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            /// <summary>
            /// Scalar and collection members are exposed as OperandProperty for direct use in
            /// criteria. Reference members return a FieldsClass so their own fields can be chained
            /// further.
            /// </summary>
            public OperandProperty PositionType => new OperandProperty(GetNestedName(nameof(PositionType)));
            public ModelObjectBase.FieldsClass UserObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(UserObject)));

            /// <summary>
            /// Only the ticker uses its type-specific FieldsClass, so ticker fields can be chained.
            /// The other references offer only the members of ModelObjectBase.FieldsClass.
            /// </summary>
            public TickerBaseObject.FieldsClass TickerBaseObject => new TickerBaseObject.FieldsClass(GetNestedName(nameof(TickerBaseObject)));
            public OperandProperty AssignedIncomeQuantityObjects => new OperandProperty(GetNestedName(nameof(AssignedIncomeQuantityObjects)));
            public OperandProperty OpenTradeQuantityObjects => new OperandProperty(GetNestedName(nameof(OpenTradeQuantityObjects)));
            /// <summary>
            /// Paths to the alias properties let queries compare against the original or current
            /// quantity record without loading the collection.
            /// </summary>
            public ModelObjectBase.FieldsClass OriginalOpenTradeQuantityObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(OriginalOpenTradeQuantityObject)));
            public ModelObjectBase.FieldsClass CurrentOpenTradeQuantityObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(CurrentOpenTradeQuantityObject)));

            public OperandProperty IsIncomeReinvestment => new OperandProperty(GetNestedName(nameof(IsIncomeReinvestment)));
            public ModelObjectBase.FieldsClass AccountObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(AccountObject)));
            public ModelObjectBase.FieldsClass BrokerageFormulaObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(this.BrokerageFormulaObject)));
            public ModelObjectBase.FieldsClass CurrencyConversionRateObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(CurrencyConversionRateObject)));
            public OperandProperty TradeExpenseObjects => new OperandProperty(GetNestedName(nameof(TradeExpenseObjects)));

            public OperandProperty TradeGroupObjects => new OperandProperty(GetNestedName(nameof(TradeGroupObjects)));
            public OperandProperty TradeGroupToOpenTradeLinkObjects => new OperandProperty(GetNestedName(nameof(TradeGroupToOpenTradeLinkObjects)));

            /// <summary>
            /// Points to the IsIncomePending alias, so criteria on it are evaluated from the same
            /// Iif expression defined on the property.
            /// </summary>
            public OperandProperty IsIncomePending => new OperandProperty(GetNestedName(nameof(IsIncomePending)));
            public OperandProperty IsPending => new OperandProperty(GetNestedName(nameof(IsPending)));
            public OperandProperty TransactionDateTime => new OperandProperty(GetNestedName(nameof(TransactionDateTime)));
        }
    }
}
