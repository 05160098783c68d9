/*
 * Persistent XPO record for one payout amount. It links the payout to an income record and an
 * account through two-way associations, and to a currency conversion rate through a one-to-one
 * reference. The setters route changes through XPO's change tracking, so the owning UnitOfWork
 * sees them before it commits.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class PayoutObject : ModelObjectBase
    {
        public PayoutObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Typed key, built on first read from this object through an implicit conversion and
        /// cached in a field; it is never stored in the database.
        /// </summary>
        [NonPersistent]
        public ModelKey<PayoutObject> TypeSafePayoutObjectID
        {
            get
            {
                if (_typeSafePayoutObjectID == null)
                    _typeSafePayoutObjectID = this;

                return _typeSafePayoutObjectID;
            }
        }


        [Association("IncomeBaseObject-PayoutObjects")]
        public IncomeBaseObject IncomeBaseObject
        {
            get
            {
                return _incomeBaseObject;
            }
            set
            {
                SetPropertyValue(nameof(IncomeBaseObject), ref _incomeBaseObject, value);
            }
        }

        /// <summary>
        /// One-to-one link to a conversion rate whose PayoutObject property points back here;
        /// unlike the association setters, it needs manual change handling.
        /// </summary>
        [ExplicitLoading]
        public CurrencyConversionRateObject CurrencyConversionRateObject
        {
            get
            {
                return _currencyConversionRateObject;
            }
            set
            {
                // Assigning the same reference again returns early, so no change notification is
                // raised.
                if (EqualityComparer<CurrencyConversionRateObject>.Default.Equals(_currencyConversionRateObject, value))
                    return;

                // The old reference is captured before SetReference overwrites the field, so
                // OnChanged can report both the previous and the new value.
                CurrencyConversionRateObject oldValue = _currencyConversionRateObject;
                PersistenceHelper.SetReference(this, ref _currencyConversionRateObject, nameof(CurrencyConversionRateObject.PayoutObject), value);
                base.OnChanged(nameof(CurrencyConversionRateObject), oldValue, value);
            }
        }


        [Association("AccountObject-PayoutObjects")]
        public AccountObject AccountObject
        {
            get
            {
                return _accountObject;
            }
            set
            {
                SetPropertyValue(nameof(AccountObject), ref _accountObject, value);
            }
        }

        /// <summary>
        /// The column keeps six fractional digits and at most twelve integer digits.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                SetPropertyValue(nameof(Amount), ref _amount, value);
            }
        }
        #region Private variables...
        private ModelKey<PayoutObject> _typeSafePayoutObjectID;

        private IncomeBaseObject _incomeBaseObject;
        private CurrencyConversionRateObject _currencyConversionRateObject;
        private AccountObject _accountObject;
        private decimal _amount;
        #endregion
    }
}
