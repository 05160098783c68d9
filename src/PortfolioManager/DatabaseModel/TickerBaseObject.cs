using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Class-level index on Symbol alone, separate from the per-market unique index declared on the
    /// Symbol property itself.
    /// </summary>
    [Indices("Symbol")]
    public abstract class TickerBaseObject : ModelObjectBase, IDescribedRecord, IDescribedTicker
    {
        protected TickerBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<TickerBaseObject> typeSafeID;
        private bool isSelected;
        private bool markedForDeletion;
        private MarketObject marketObject;
        private string symbol;
        private string description;
        private static readonly FieldsClass fields = new FieldsClass();

        /// <summary>
        /// This property is type safe for TickerBaseObject.TickerBaseObjectID
        /// </summary>
        [NonPersistent]
        public ModelKey<TickerBaseObject> TypeSafeTickerBaseObjectID
        {
            get
            {
                // Cast to object so the null test is a reference check and does not go through any
                // equality operator TypeSafeId may define.
                if ((object)typeSafeID == null)
                {
                    // Built lazily on first read and cached, so every later read returns the same
                    // instance for this object.
                    typeSafeID = (ModelKey<TickerBaseObject>)this;
                }
                return typeSafeID;
            }
        }
        
        /// <summary>
        /// Special property that's not persisted.
        /// This field is to mark this object when used in non-persisted collections, 
        /// for In a Simulation settings 
        /// </summary>
        [NonPersistent]
        public bool IsSelected
        {
            get { return isSelected; }
            set { SetPropertyValue(nameof(IsSelected), ref isSelected, value); }
        }
        
        /// <summary>
        /// True if this object needs to be deleted from the database
        /// </summary>
        [Indexed]
        public bool MarkedForDeletion
        {
            get { return markedForDeletion; }
            set { SetPropertyValue(nameof(MarkedForDeletion), ref markedForDeletion, value); }
        }
        
        /// <summary>
        /// All the tickers unit test data associated with this object
        /// </summary>
        [Association("TickerBaseObject-TickerTestingValueObjects"), Aggregated]
        public IList<TickerTestingValueObject> TickerTestingValueObjects
        {
            get { return GetList<TickerTestingValueObject>(nameof(TickerBaseObject.TickerTestingValueObjects)); }
        }

        /// <summary>
        /// All the ticker data that was saved in a simulation for this object
        /// </summary>
        [Association("TickerBaseObject-TickerSavedValueObjects"), Aggregated]
        public IList<TickerSavedValueObject> TickerSavedValueObjects
        {
            get { return GetList<TickerSavedValueObject>(nameof(TickerBaseObject.TickerSavedValueObjects)); }
        }

        /// <summary>
        /// All OpenTradeObjects that are associated with this object
        /// </summary>
        [Association("TickerBaseObject-OpenTradeBaseObjects"), Aggregated]
        public IList<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get { return GetList<OpenTradeBaseObject>(nameof(TickerBaseObject.OpenTradeBaseObjects)); }
        }

        /// <summary>
        /// All CLosedTradeObjects that are associated with this object
        /// </summary>
        [Association("TickerBaseObject-CloseTradeBaseObjects"), Aggregated]
        public IList<CloseTradeBaseObject> CloseTradeBaseObjects
        {
            get { return GetList<CloseTradeBaseObject>(nameof(TickerBaseObject.CloseTradeBaseObjects)); }
        }

        /// <summary>
        /// The market that this ticker belongs in
        /// </summary>
        [ExplicitLoading, Association("MarketObject-TickerBaseObjects")]
        public MarketObject MarketObject
        {
            get { return marketObject; }
            set { SetPropertyValue<MarketObject>(nameof(MarketObject), ref marketObject, value); }
        }

        /// <summary>
        /// What is the symbol of this ticker
        /// Have to ignore case or when converting a varchar to a varyingstring the
        /// _BIN_AI value will get added to the collation to compare non-unicode text columns
        /// https://firebirdsql.org/file/documentation/release_notes/html/en/2_1/rlsnotes210.html#rnfb210-converters-collations
        /// </summary>
        [Indexed(nameof(MarketObject), Unique = true), Size(32), ValueConverter(typeof(UpperCaseStringConverter))]
        public string Symbol
        {
            get { return symbol; }
            set { SetPropertyValue(nameof(Symbol), ref this.symbol, value); }
        }

        /// <summary>
        /// What is the description of this ticker object
        /// </summary>
        [Size(256)]
        public string Description
        {
            get { return description; }
            set { SetPropertyValue(nameof(Description), ref description, value); }
        }

        /// <summary>
        /// New objects start with empty strings, not null, so Symbol and Description are never null
        /// until a caller assigns null.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Symbol goes through SetPropertyValue here, so the value converter and change
            // tracking apply from construction.
            Symbol = String.Empty;
            Description = String.Empty;
        }

        /// <summary>
        /// This is the currency object that is used to save values for this object. Values for this object
        /// can not have another currency different from this object
        /// </summary>
        [NonPersistent]
        public abstract CurrencyObject CurrencyObject { get; }
        
        
        #region Special Methods for changing between read-only and editable objects
        /// <summary>
        /// Create a new copy of the ticker info data of this TickerBaseObject.
        /// </summary>
        public abstract IDescribedRecord CreateTickerInfoDataCopy();

        /// <summary>
        /// Update the data in this object to what is found in an IDescribedTicker.
        /// </summary>
        /// <param name="readOnlyTickerInfoData">The ticker info data to copy the values from</param>
        public abstract void Update(IDescribedTicker readOnlyTickerInfoData);
        #endregion

        public static FieldsClass Fields => fields;
        /// <summary>
        /// Each member builds a new OperandProperty from a nested name, so criteria can be written
        /// without string literals and stay correct when used through a parent path.
        /// </summary>
        public sealed class FieldsClass : ModelObjectBase.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty MarkedForDeletion => new OperandProperty(GetNestedName(nameof(MarkedForDeletion)));
            public OperandProperty TickerTestingValueObjects => new OperandProperty(GetNestedName(nameof(TickerBaseObject.TickerTestingValueObjects)));
            public OperandProperty TickerSavedValueObjects => new OperandProperty(GetNestedName(nameof(TickerBaseObject.TickerSavedValueObjects)));
            public OperandProperty OpenTradeBaseObjects => new OperandProperty(GetNestedName(nameof(TickerBaseObject.OpenTradeBaseObjects)));
            public OperandProperty CloseTradeBaseObjects => new OperandProperty(GetNestedName(nameof(TickerBaseObject.CloseTradeBaseObjects)));
            /// <summary>
            /// Returns a FieldsClass instead of an operand so criteria can continue into members of
            /// the market, for example its key.
            /// </summary>
            public ModelObjectBase.FieldsClass MarketObject => new ModelObjectBase.FieldsClass(GetNestedName(nameof(MarketObject)));
            public OperandProperty Symbol => new OperandProperty(GetNestedName(nameof(Symbol)));
            public OperandProperty Description => new OperandProperty(GetNestedName(nameof(Description)));
        }
    }
}
