/*
 * Persistent XPO model of one amount booked to an account, with a type, category, description and
 * date. Each transaction belongs to one account through the aggregated
 * AccountObject-AccountTransactionObjects association, so it is deleted with that account, and it
 * may point one-way to a currency conversion rate. New transactions start dated now with a zero
 * amount.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Text;


namespace PortfolioManager.DatabaseModel
{
    public class AccountTransactionObject : ModelObjectBase
    {
        public AccountTransactionObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key built on first read from this object and cached in a non-persistent field.
        /// </summary>
        [NonPersistent]
        public ModelKey<AccountTransactionObject> TypeSafeAccountTransactionObjectID
        {
            get
            {
                if (this.typeSafeAccountTransactionObjectID == null)
                {
                    this.typeSafeAccountTransactionObjectID = this;
                }
                return this.typeSafeAccountTransactionObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // DateTime.Now is local time; the value is then stored through the
            // UtcDateTimeConverter on TransactionDate.
            TransactionDate = DateTime.Now;
            Amount = 0;
        }

        #region Associations

        [
        Association("AccountObject-AccountTransactionObjects"),
        ]
        public AccountObject AccountObject
        {
            get
            {
                return this.accountObject;
            }
            set
            {
                SetPropertyValue<AccountObject>("AccountObject", ref this.accountObject, value);
            }
        }

        /// <summary>
        /// One-way reference with no association; ExplicitLoading makes XPO load the rate together
        /// with the transaction instead of on first access.
        /// </summary>
        [ExplicitLoading]
        public CurrencyConversionRateObject CurrencyConversionRateObject
        {
            get
            {
                return this.currencyConversionRateObject;
            }
            set
            {
                // Skips the write and the change notice when the same rate is assigned again, so
                // setting an unchanged value does not mark the object modified.
                if (!EqualityComparer<CurrencyConversionRateObject>.Default.Equals(this.currencyConversionRateObject, value))
                {
                    CurrencyConversionRateObject oldValue = this.currencyConversionRateObject;
                    // Stores the new reference before raising OnChanged with the old and new
                    // values, so listeners see the updated field.
                    PersistenceHelper.SetReference<CurrencyConversionRateObject, AccountTransactionObject>(this, ref this.currencyConversionRateObject, StringResolver.GetString(-997507529), value);
                    OnChanged(StringResolver.GetString(-997507564), oldValue, value);
                }
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Up to 12 integer digits and 6 decimals, e.g. 1234.567891.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                SetPropertyValue("Amount", ref this.amount, value);
            }
        }

        [Size(64)]
        public string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                SetPropertyValue<string>("Category", ref this.category, value);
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

        public AccountTransactionType AccountTransactionType
        {
            get
            {
                return this.accountTransactionType;
            }
            set
            {
                SetPropertyValue<AccountTransactionType>("AccountTransactionType", ref this.accountTransactionType, value);
            }
        }

        /// <summary>
        /// XPO passes the value through UtcDateTimeConverter when saving and loading.
        /// </summary>
        [ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime TransactionDate
        {
            get
            {
                return this.transactionDate;
            }
            set
            {
                SetPropertyValue("TransactionDate", ref this.transactionDate, value);
            }
        }

        #endregion

        #region Private fields
        /// <summary>
        /// Not persisted; filled lazily by TypeSafeAccountTransactionObjectID.
        /// </summary>
        [NonPersistent]
        private ModelKey<AccountTransactionObject> typeSafeAccountTransactionObjectID;

        private decimal amount;

        private string category;
        private string description;

        private AccountTransactionType accountTransactionType;
        private DateTime transactionDate;

        private CurrencyConversionRateObject currencyConversionRateObject;
        private AccountObject accountObject;
        #endregion
    }
}
