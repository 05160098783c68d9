/*
 * Persistent XPO model of a user account that owns many other stored records. Aggregated
 * one-to-many associations hold the user's trades, expenses, notes, alerts, accounts, income,
 * trade groups, data feeds and layout data, so they are deleted along with the user. Plain
 * references point at shared currency, market, formula and account objects chosen as the user's
 * defaults. Setters go through SetPropertyValue so the unit of work passed to the constructor sees
 * each change, and a newly created user gets its starting values in AfterConstruction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    //
    // The User object encapsulates all of the data kept for a Portfolio Manager "account"
    // Most things we keep in the database "belong" to a user
    //
    public class UserObject : ModelObjectBase
    {
        /// <summary>
        /// XPO uses this constructor both when creating a new user and when loading one from the
        /// database; the unit of work tracks the object and writes its changes when committed.
        /// </summary>
        public UserObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Lazily filled cache behind TypeSafeUserObjectID; it is never written to the database.
        /// </summary>
        private ModelKey<UserObject> typeSafeUserObjectId;
        private CurrencyObject currencyObject;
        private MarketObject defaultOrdinaryMarketObject;
        private MarketObject defaultFxMarketObject;
        private BrokerageFormulaObject defaultBrokerageFormulaObject;
        private InstrumentFormulaObject defaultShareInstrumentFormulaObject;
        private InstrumentFormulaObject defaultShareMarginInstrumentFormulaObject;
        private InstrumentFormulaObject defaultFuturesInstrumentFormulaObject;
        private InstrumentFormulaObject defaultForexInstrumentFormulaObject;
        private AccountObject defaultAccountObject;
        private string name;
        private bool isDefault;
        private string description;

        public override void AfterConstruction()
        {
            // XPO calls AfterConstruction only for newly created objects, not for ones loaded from
            // storage, so these defaults never overwrite stored values.
            base.AfterConstruction();

            // Setup valid defaults here
            Name = string.Empty;
            IsDefault = false;
        }

        /// <summary>
        /// NonPersistent keeps XPO from mapping this property to a column.
        /// </summary>
        [NonPersistent]
        public ModelKey<UserObject> TypeSafeUserObjectID
        {
            get
            {
                // The first read builds the key from this object through the implicit conversion
                // ModelKey<UserObject> provides; later reads return the same cached instance.
                if (typeSafeUserObjectId == null)
                    typeSafeUserObjectId = this;

                return typeSafeUserObjectId;
            }
        }

        /// <summary>
        /// Aggregated marks these collections as owned, so deleting the user deletes their members
        /// too. The string passed to GetList must equal the property name, and each association
        /// name must match the one on the member type's back-reference, or XPO cannot pair the two
        /// ends.
        /// </summary>
        [Association("UserObject-TradeExpenseObjects"), Aggregated]
        public IList<TradeExpenseObject> TradeExpenseObjects { get { return GetList<TradeExpenseObject>("TradeExpenseObjects"); } }

        [Association("UserObject-TradingNoteObjects"), Aggregated]
        public IList<TradingNoteObject> TradingNoteObjects { get { return GetList<TradingNoteObject>("TradingNoteObjects"); } }

        [Association("UserObject-AlertResultObjects"), Aggregated]
        public IList<AlertResultObject> AlertResultObjects { get { return GetList<AlertResultObject>("AlertResultObjects"); } }

        [Association("UserObject-LayoutCategoryObjects"), Aggregated]
        public IList<LayoutCategoryObject> LayoutCategoryObjects { get { return GetList<LayoutCategoryObject>("LayoutCategoryObjects"); } }

        [Association("UserObject-SavedValueObjects"), Aggregated]
        public IList<SavedValueObject> SavedValueObjects { get { return GetList<SavedValueObject>("SavedValueObjects"); } }

        [Association("UserObject-OpenTradeBaseObjects"), Aggregated]
        public IList<OpenTradeBaseObject> OpenTradeBaseObjects { get { return GetList<OpenTradeBaseObject>("OpenTradeBaseObjects"); } }

        [Association("UserObject-CloseTradeBaseObjects"), Aggregated]
        public IList<CloseTradeBaseObject> CloseTradeBaseObjects { get { return GetList<CloseTradeBaseObject>("CloseTradeBaseObjects"); } }

        [Association("UserObject-AlertObjects"), Aggregated]
        public IList<AlertObject> AlertObjects { get { return GetList<AlertObject>("AlertObjects"); } }

        [Association("UserObject-AccountObjects"), Aggregated]
        public IList<AccountObject> AccountObjects { get { return GetList<AccountObject>("AccountObjects"); } }

        [Association("UserObject-IncomeBaseObjects"), Aggregated]
        public IList<IncomeBaseObject> IncomeBaseObjects { get { return GetList<IncomeBaseObject>("IncomeBaseObjects"); } }

        [Association("UserObject-StatusMessageObjects"), Aggregated]
        public IList<StatusMessageObject> StatusMessageObjects { get { return GetList<StatusMessageObject>("StatusMessageObjects"); } }

        [Association("UserObject-TradeGroupObjects"), Aggregated]
        public IList<TradeGroupObject> TradeGroupObjects { get { return GetList<TradeGroupObject>("TradeGroupObjects"); } }

        [Association("UserObject-TradeGroupUnionObjects"), Aggregated]
        public IList<TradeGroupUnionObject> TradeGroupUnionObjects { get { return GetList<TradeGroupUnionObject>("TradeGroupUnionObjects"); } }

        [Association("UserObject-DataFeedObjects"), Aggregated]
        public IList<DataFeedObject> DataFeedObjects { get { return GetList<DataFeedObject>("DataFeedObjects"); } }

        /// <summary>
        /// ExplicitLoading asks XPO to fetch the referenced object in the same query as the user,
        /// not in a separate round trip later.
        /// </summary>
        [Association("CurrencyObject-UserObjects")]
        [ExplicitLoading]
        public CurrencyObject CurrencyObject { get { return currencyObject; } set { SetPropertyValue("CurrencyObject", ref currencyObject, value); } }

        /// <summary>
        /// The two MarketObject references carry different association names, which is how XPO
        /// tells the ordinary-market link apart from the FX-market link on the MarketObject side.
        /// </summary>
        [Association("DefaultOrdinaryMarketObject-DefaultOrdinaryMarketUserObjects")]
        [ExplicitLoading]
        public MarketObject DefaultOrdinaryMarketObject { get { return defaultOrdinaryMarketObject; } set { SetPropertyValue("DefaultOrdinaryMarketObject", ref defaultOrdinaryMarketObject, value); } }

        [Association("DefaultFxMarketObject-DefaultFxMarketUserObjects")]
        [ExplicitLoading]
        public MarketObject DefaultFxMarketObject { get { return defaultFxMarketObject; } set { SetPropertyValue("DefaultFxMarketObject", ref defaultFxMarketObject, value); } }

        [Association("DefaultBrokerageFormulaObject-DefaultBrokerageFormulaUserObjects")]
        [ExplicitLoading]
        public BrokerageFormulaObject DefaultBrokerageFormulaObject { get { return defaultBrokerageFormulaObject; } set { SetPropertyValue("DefaultBrokerageFormulaObject", ref defaultBrokerageFormulaObject, value); } }

        /// <summary>
        /// The four InstrumentFormulaObject references each have their own association name for the
        /// same reason, so each default maps to its own collection of users on the formula side.
        /// </summary>
        [Association("DefaultShareInstrumentFormulaObject-DefaultShareInstrumentFormulaUserObjects")]
        [ExplicitLoading]
        public InstrumentFormulaObject DefaultShareInstrumentFormulaObject { get { return defaultShareInstrumentFormulaObject; } set { SetPropertyValue("DefaultShareInstrumentFormulaObject", ref defaultShareInstrumentFormulaObject, value); } }

        [Association("DefaultShareMarginInstrumentFormulaObject-DefaultShareMarginInstrumentFormulaUserObjects")]
        [ExplicitLoading]
        public InstrumentFormulaObject DefaultShareMarginInstrumentFormulaObject { get { return defaultShareMarginInstrumentFormulaObject; } set { SetPropertyValue("DefaultShareMarginInstrumentFormulaObject", ref defaultShareMarginInstrumentFormulaObject, value); } }

        [Association("DefaultFuturesInstrumentFormulaObject-DefaultFuturesInstrumentFormulaUserObjects")]
        [ExplicitLoading]
        public InstrumentFormulaObject DefaultFuturesInstrumentFormulaObject { get { return defaultFuturesInstrumentFormulaObject; } set { SetPropertyValue("DefaultFuturesInstrumentFormulaObject", ref defaultFuturesInstrumentFormulaObject, value); } }

        [Association("DefaultForexInstrumentFormulaObject-DefaultForexInstrumentFormulaUserObjects")]
        [ExplicitLoading]
        public InstrumentFormulaObject DefaultForexInstrumentFormulaObject { get { return defaultForexInstrumentFormulaObject; } set { SetPropertyValue("DefaultForexInstrumentFormulaObject", ref defaultForexInstrumentFormulaObject, value); } }

        /// <summary>
        /// This is a plain reference, separate from the aggregated AccountObjects list; nothing in
        /// this class requires it to be one of the user's own accounts.
        /// </summary>
        [Association("DefaultAccountObject-DefaultAccountUserObjects")]
        [ExplicitLoading]
        public AccountObject DefaultAccountObject { get { return defaultAccountObject; } set { SetPropertyValue("DefaultAccountObject", ref defaultAccountObject, value); } }

        /// <summary>
        /// The unique index makes every user name distinct across the table, so saving a second
        /// user with the same name fails; Size(64) caps the column length.
        /// </summary>
        [Size(64), Indexed(Unique = true)]
        public string Name { get { return name; } set { SetPropertyValue("Name", ref name, value); } }

        /// <summary>
        /// The index is not unique, so the database allows several users flagged as default; this
        /// class does not enforce a single one.
        /// </summary>
        [Indexed]
        public bool IsDefault { get { return isDefault; } set { SetPropertyValue("IsDefault", ref isDefault, value); } }

        /// <summary>
        /// Size(2048) sets the column length for the free-text description.
        /// </summary>
        [Size(2048)]
        public String Description { get { return description; } set { SetPropertyValue("Description", ref description, value); } }
    }
}
