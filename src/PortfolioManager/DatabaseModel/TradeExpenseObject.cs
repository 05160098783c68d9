/*
 * An XPO persistent record for one expense on a trade. It links to a user, an opening or closing
 * trade, an account and a currency through named associations, and holds a name, type, date,
 * amount and several boolean settings. Ordinary setters go through SetPropertyValue so the unit of
 * work tracks each change. The two conversion-rate references are aggregated one-to-one links,
 * each paired with its own back-reference property on CurrencyConversionRateObject. Nothing in
 * this class ties the boolean properties to the values beside them.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class TradeExpenseObject : ModelObjectBase
    {
        /// <summary>
        /// Binds the object to the given unit of work, which loads, tracks and saves it.
        /// </summary>
        public TradeExpenseObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }


        /// <summary>
        /// XPO calls this once for a newly created object, not when loading a stored one; it
        /// currently adds nothing beyond the base behaviour.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Cache for the typed key; it is filled on first read and never persisted.
        /// </summary>
        ModelKey<TradeExpenseObject> typeSafeTradeExpenseObjectID;

        [NonPersistent]
        public ModelKey<TradeExpenseObject> TypeSafeTradeExpenseObjectID
        {
            get
            {
                // The explicit conversion to ModelKey runs only on the first read, and later reads
                // return the same cached instance.
                if (typeSafeTradeExpenseObjectID == null)
                    typeSafeTradeExpenseObjectID = (ModelKey<TradeExpenseObject>)this;

                return typeSafeTradeExpenseObjectID;
            }
        }

        // Define all properties below.

        UserObject userObject;
        /// <summary>
        /// This association name must match the one on the UserObject collection side, or XPO
        /// cannot pair the two ends.
        /// </summary>
        [Association(associationName: "UserObject-TradeExpenseObjects")]
        public UserObject UserObject
        {
            get { return userObject; }
            set { SetPropertyValue(nameof(UserObject), ref userObject, value); }
        }

        OpenTradeBaseObject openTradeBaseObject;
        /// <summary>
        /// Both an opening-trade and a closing-trade link exist, and nothing here stops both or
        /// neither from being set; TradeExpenseOwnerType is stored separately.
        /// </summary>
        [Association(associationName: "OpenTradeBaseObject-TradeExpenseObjects")]
        public OpenTradeBaseObject OpenTradeBaseObject
        {
            get { return openTradeBaseObject; }
            set { SetPropertyValue(nameof(OpenTradeBaseObject), ref openTradeBaseObject, value); }
        }

        CloseTradeBaseObject closeTradeBaseObject;
        [Association(associationName: "CloseTradeBaseObject-TradeExpenseObjects")]
        public CloseTradeBaseObject CloseTradeBaseObject
        {
            get { return closeTradeBaseObject; }
            set { SetPropertyValue(nameof(CloseTradeBaseObject), ref closeTradeBaseObject, value); }
        }

        TradeExpenseOwnerType tradeExpenseOwnerType;
        public TradeExpenseOwnerType TradeExpenseOwnerType
        {
            get { return tradeExpenseOwnerType; }
            set { SetPropertyValue(nameof(TradeExpenseOwnerType), ref tradeExpenseOwnerType, value); }
        }

        string name;
        /// <summary>
        /// Limits the database column to 64 characters.
        /// </summary>
        [Size(64)]
        public string Name
        {
            get { return name; }
            set { SetPropertyValue(nameof(Name), ref name, value); }
        }

        TradeExpenseType tradeExpenseType;
        public TradeExpenseType TradeExpenseType
        {
            get { return tradeExpenseType; }
            set { SetPropertyValue(nameof(TradeExpenseType), ref tradeExpenseType, value); }
        }

        bool isTransactionDateTimeDifferent;
        public bool IsTransactionDateTimeDifferent
        {
            get { return isTransactionDateTimeDifferent; }
            set { SetPropertyValue(nameof(IsTransactionDateTimeDifferent), ref isTransactionDateTimeDifferent, value); }
        }

        DateTime transactionDateTime;
        /// <summary>
        /// The converter stores the value as UTC and converts it back to local time when it is
        /// read.
        /// </summary>
        [ValueConverter(typeof(DevExpress.Xpo.Metadata.UtcDateTimeConverter))]
        public DateTime TransactionDateTime
        {
            get { return transactionDateTime; }
            set { SetPropertyValue(nameof(TransactionDateTime), ref transactionDateTime, value); }
        }

        bool isAccountDifferent;
        public bool IsAccountDifferent
        {
            get { return isAccountDifferent; }
            set { SetPropertyValue(nameof(IsAccountDifferent), ref isAccountDifferent, value); }
        }

        AccountObject accountObject;
        [Association(associationName: "AccountObject-TradeExpenseObjects")]
        public AccountObject AccountObject
        {
            get { return accountObject; }
            set { SetPropertyValue(nameof(AccountObject), ref accountObject, value); }
        }

        bool isCurrencyDifferent;
        public bool IsCurrencyDifferent
        {
            get { return isCurrencyDifferent; }
            set { SetPropertyValue(nameof(IsCurrencyDifferent), ref isCurrencyDifferent, value); }
        }

        CurrencyObject currencyObject;
        [Association(associationName: "CurrencyObject-TradeExpenseObjects")]
        public CurrencyObject CurrencyObject
        {
            get { return currencyObject; }
            set { SetPropertyValue(nameof(CurrencyObject), ref currencyObject, value); }
        }

        decimal amount;
        /// <summary>
        /// Column precision allows 12 digits before the decimal point and 6 after, so the largest
        /// value is 999999999999.999999.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Amount
        {
            get { return amount; }
            set { SetPropertyValue(nameof(Amount), ref amount, value); }
        }

        bool isToTradeCurrencyCurrencyConversionRateAvailable;
        public bool IsToTradeCurrencyCurrencyConversionRateAvailable
        {
            get { return isToTradeCurrencyCurrencyConversionRateAvailable; }
            set { SetPropertyValue(nameof(IsToTradeCurrencyCurrencyConversionRateAvailable), ref isToTradeCurrencyCurrencyConversionRateAvailable, value); }
        }

        CurrencyConversionRateObject toTradeCurrencyCurrencyConversionRateObject;
        /// <summary>
        /// Aggregated makes this rate object part of the expense: it is saved with the expense and
        /// deleted when the expense is deleted.
        /// </summary>
        [Aggregated]
        public CurrencyConversionRateObject ToTradeCurrencyCurrencyConversionRateObject
        {
            get { return toTradeCurrencyCurrencyConversionRateObject; }
            set
            {
                // Assigning the same reference again skips the reference update and the change
                // notification entirely.
                if (!(EqualityComparer<CurrencyConversionRateObject>.Default.Equals(toTradeCurrencyCurrencyConversionRateObject, value)))
                {
                    var oldValue = toTradeCurrencyCurrencyConversionRateObject;
                    // Stores the new value and passes the name of the inverse property on
                    // CurrencyConversionRateObject, so the back-reference side of this one-to-one
                    // link can be kept in step.
                    PersistenceHelper.SetReference(this, ref toTradeCurrencyCurrencyConversionRateObject, nameof(CurrencyConversionRateObject.ToTradeCurrencyTradeExpenseObject), value);
                    // SetPropertyValue is not used in this setter, so the change notification with
                    // old and new values has to be raised here.
                    OnChanged(nameof(ToTradeCurrencyCurrencyConversionRateObject), oldValue, value);
                }
            }
        }

        bool isToAccountCurrencyCurrencyConversionRateAvailable;
        public bool IsToAccountCurrencyCurrencyConversionRateAvailable
        {
            get { return isToAccountCurrencyCurrencyConversionRateAvailable; }
            set { SetPropertyValue(nameof(IsToAccountCurrencyCurrencyConversionRateAvailable), ref isToAccountCurrencyCurrencyConversionRateAvailable, value); }
        }

        bool isToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate;
        public bool IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate
        {
            get { return isToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate; }
            set { SetPropertyValue(nameof(IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate), ref isToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate, value); }
        }

        CurrencyConversionRateObject toAccountCurrencyCurrencyConversionRateObject;
        [Aggregated]
        public CurrencyConversionRateObject ToAccountCurrencyCurrencyConversionRateObject
        {
            get { return toAccountCurrencyCurrencyConversionRateObject; }
            set
            {
                if (!(EqualityComparer<CurrencyConversionRateObject>.Default.Equals(toAccountCurrencyCurrencyConversionRateObject, value)))
                {
                    var oldValue = toAccountCurrencyCurrencyConversionRateObject;
                    // Uses the same pattern with a different inverse property, so one rate object
                    // is linked back through a separate property for each of the two roles.
                    PersistenceHelper.SetReference(this, ref toAccountCurrencyCurrencyConversionRateObject, nameof(CurrencyConversionRateObject.ToAccountCurrencyTradeExpenseObject), value);
                    OnChanged(nameof(ToAccountCurrencyCurrencyConversionRateObject), oldValue, value);
                }
            }
        }

        bool isPending;
        /// <summary>
        /// Adds a database index on this column, which speeds up queries that filter on the pending
        /// state.
        /// </summary>
        [Indexed]
        public bool IsPending
        {
            get { return isPending; }
            set { SetPropertyValue(nameof(IsPending), ref isPending, value); }
        }
    }
}
