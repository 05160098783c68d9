/*
 * Persistent XPO model of a trading account owned by a user and held in one currency. It validates
 * itself through AccountValidator and owns aggregated collections of transactions, open and closed
 * trades, trade expenses, payouts and formula testing and saved values, so those children follow
 * the account's lifecycle. New accounts start open, with an empty name and a zero balance. Whether
 * the account is the current user's default is not stored on the account; it is computed from the
 * users that list it as their default.
 */
using DevExpress.Xpo;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PortfolioManager.DatabaseModel
{
    public class AccountObject : ModelObjectSelfValidate
    {
        public AccountObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        [NonPersistent]
        public ModelKey<AccountObject> TypeSafeAccountObjectID
        {
            // Builds the typed key once, on first read, by converting this object, and caches it
            // in a non-persistent field so it is never saved.
            get
            {
                if (this.typeSafeAccountObjectID == null)
                {
                    this.typeSafeAccountObjectID = this;
                }
                return this.typeSafeAccountObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // AfterConstruction runs only for newly created objects, not ones loaded from the
            // database, so these defaults never overwrite stored values.
            Name = string.Empty;
            Status = AccountStatusType.Open;
            InitialBalance = 0;
        }

        public override ValidationResult SelfValidate()
        {
            // A fresh validator is built per call; the result lists every failed rule, and a valid
            // account gives an empty error list.
            AccountValidator validator = new AccountValidator();
            return validator.Validate(this);
        }

        #region Default Associations

        /// <summary>
        /// Other side of the users' default-account link; read by the IsDefaultForCurrentUser alias
        /// below.
        /// </summary>
        [
        Association("DefaultAccountObject-DefaultAccountUserObjects"),
        ]
        public IList<UserObject> DefaultAccountUserObjects
        {
            get
            {
                return GetList<UserObject>("DefaultAccountUserObjects");
            }
        }
        #endregion

        #region Associations

        // account testing objects
        [
        Association("AccountObject-AccountTestingValueObjects"),
        Aggregated
        ]
        public IList<Formula.AccountTestingValueObject> AccountTestingValueObjects
        {
            get
            {
                return GetList<Formula.AccountTestingValueObject>("AccountTestingValueObjects");
            }
        }


        // account saved objects
        [
        Association("AccountObject-AccountSavedValueObjects"),
        Aggregated
        ]
        public IList<Formula.AccountSavedValueObject> AccountSavedValueObjects
        {
            get
            {
                return GetList<Formula.AccountSavedValueObject>("AccountSavedValueObjects");
            }
        }


        /// <summary>
        /// Aggregated means these transactions are deleted with the account; the association name
        /// must match the one on AccountTransactionObject.AccountObject, and GetList takes the
        /// property's own name.
        /// </summary>
        [
        Association("AccountObject-AccountTransactionObjects"),
        Aggregated
        ]
        public IList<AccountTransactionObject> AccountTransactionObjects
        {
            get
            {
                return GetList<AccountTransactionObject>("AccountTransactionObjects");
            }
        }


        [
        Association("AccountObject-OpenTradeBaseObjects"),
        Aggregated
        ]
        public IList<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get
            {
                return GetList<OpenTradeBaseObject>("OpenTradeBaseObjects");
            }
        }


        [
        Association("AccountObject-CloseTradeBaseObjects"),
        Aggregated
        ]
        public IList<CloseTradeBaseObject> CloseTradeBaseObjects
        {
            get
            {
                return GetList<CloseTradeBaseObject>("CloseTradeBaseObjects");
            }
        }


        [
        Association("AccountObject-TradeExpenseObjects"),
        Aggregated
        ]
        public IList<TradeExpenseObject> TradeExpenseObjects
        {
            get
            {
                return GetList<TradeExpenseObject>("TradeExpenseObjects");
            }
        }


        [
        Association("AccountObject-PayoutObjects"),
        Aggregated
        ]
        public IList<PayoutObject> PayoutObjects
        {
            get
            {
                return GetList<PayoutObject>("PayoutObjects");
            }
        }
      
        /// <summary>
        /// Owning user, paired through the UserObject-AccountObjects association and part of the
        /// unique Name index.
        /// </summary>
        [
        Association("UserObject-AccountObjects"),
        ]
        public UserObject UserObject
        {
            get
            {
                return this.userObject;
            }
            set
            {
                SetPropertyValue<UserObject>("UserObject", ref this.userObject, value);
            }
        }


        [
        Association("CurrencyObject-AccountObjects"),
        ]
        public CurrencyObject CurrencyObject
        {
            get
            {
                return this.currencyObject;
            }
            set
            {
                SetPropertyValue<CurrencyObject>("CurrencyObject", ref this.currencyObject, value);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// True when a user in DefaultAccountUserObjects has an Oid equal to CurrentUserObjectId();
        /// EvaluateAlias runs this criteria and Convert.ToBoolean turns the result into a bool.
        /// </summary>
        [PersistentAlias("DefaultAccountUserObjects[Oid = CurrentUserObjectId()].Single() is not null")]
        public bool IsDefaultForCurrentUser
        {
            get { return Convert.ToBoolean(EvaluateAlias("IsDefaultForCurrentUser")); }
        }

        /// <summary>
        /// The alias has no setter, so nothing raises its change notice; call this after the
        /// current user's default account changes so bound views re-read the value.
        /// </summary>
        public void OnIsDefaultForCurrentUserChanged()
        {
            OnChanged("IsDefaultForCurrentUser");
        }

        /// <summary>
        /// Composite unique index on Name and UserObject: one user cannot own two accounts with the
        /// same name, but different users can.
        /// </summary>
        [
        Indexed("UserObject", Unique = true),
        Size(64)
        ]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                SetPropertyValue<string>("Name", ref this.name, value);
            }
        }

        /// <summary>
        /// Column holds up to 12 digits before the point and 6 after, e.g. 123456789012.123456.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal InitialBalance
        {
            get
            {
                return this.initialBalance;
            }
            set
            {
                SetPropertyValue("InitialBalance", ref this.initialBalance, value);
            }
        }

        public AccountStatusType Status
        {
            get
            {
                return this.status;
            }
            set
            {
                SetPropertyValue<AccountStatusType>("Status", ref this.status, value);
            }
        }

        [Size(2048)]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                SetPropertyValue<string>("Description", ref this.description, value);
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Not persisted; filled lazily by TypeSafeAccountObjectID.
        /// </summary>
        [NonPersistent]
        private ModelKey<AccountObject> typeSafeAccountObjectID;

        private UserObject userObject;
        private CurrencyObject currencyObject;

        private string name;
        private decimal initialBalance;
        private AccountStatusType status;
        private string description;
        #endregion
    }
}
