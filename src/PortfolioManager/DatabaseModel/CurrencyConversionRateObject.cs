/*
 * Persists one conversion rate from a source currency to a target currency. It links the rate, one
 * to one, to the record that uses it: an open or closed trade, an account transaction, a payout,
 * or one of a trade expense's two conversions. New objects start at a rate of 1. Each one-to-one
 * setter does nothing when given the value it already holds. Otherwise it hands the field to
 * PersistenceHelper.SetReference along with the name of the property on the other object that
 * points back here, then raises OnChanged with the old and new values.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel
{
    public class CurrencyConversionRateObject : ModelObjectBase, ICurrencyRateBinding
    {
        public CurrencyConversionRateObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Cache behind TypeSafeCurrencyConversionRateObjectID; it is filled on first read and is
        /// never persisted.
        /// </summary>
        private ModelKey<CurrencyConversionRateObject> typeSafeCurrencyConversionRateObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // A new rate starts at 1, which is neutral whether an amount is multiplied or divided
            // by it, so 250 stays 250 until a real rate is set.
            ConversionRate = 1m;
        }

        [NonPersistent()]
        public ModelKey<CurrencyConversionRateObject> TypeSafeCurrencyConversionRateObjectID
        {
            get
            {
                // The key is built on the first read by converting this object to
                // ModelKey<CurrencyConversionRateObject>, and that same instance is returned on
                // every later read.
                if (typeSafeCurrencyConversionRateObjectID == null)
                {
                    typeSafeCurrencyConversionRateObjectID = this;
                }

                return typeSafeCurrencyConversionRateObjectID;
            }
        }

        private OpenTradeBaseObject _openTradeBaseObject;

        public OpenTradeBaseObject OpenTradeBaseObject
        {
            get
            {
                return _openTradeBaseObject;
            }

            set
            {
                // Assigning the value already held returns here without calling SetReference or
                // raising a change notification.
                if (EqualityComparer<OpenTradeBaseObject>.Default.Equals(_openTradeBaseObject, value) == false)
                {
                    // This is read before SetReference, which gets the field by ref and can
                    // overwrite it, so OnChanged still receives the previous object.
                    var oldValue = _openTradeBaseObject;
                    // The last name argument is the property on OpenTradeBaseObject that points
                    // back to this rate, so the helper is told which member forms the other end of
                    // the one-to-one link.
                    PersistenceHelper.SetReference(this, ref _openTradeBaseObject, nameof(PortfolioManager.DatabaseModel.OpenTradeBaseObject.CurrencyConversionRateObject), value);
                    OnChanged(nameof(OpenTradeBaseObject), oldValue, value);
                }
            }
        }

        private CloseTradeBaseObject _closeTradeBaseObject;

        public CloseTradeBaseObject CloseTradeBaseObject
        {
            get
            {
                return _closeTradeBaseObject;
            }

            set
            {
                if (EqualityComparer<CloseTradeBaseObject>.Default.Equals(_closeTradeBaseObject, value) == false)
                {
                    var oldValue = _closeTradeBaseObject;
                    PersistenceHelper.SetReference(this, ref _closeTradeBaseObject, nameof(PortfolioManager.DatabaseModel.CloseTradeBaseObject.CurrencyConversionRateObject), value);
                    OnChanged(nameof(CloseTradeBaseObject), oldValue, value);
                }
            }
        }

        private AccountTransactionObject _accountTransactionObject;

        public AccountTransactionObject AccountTransactionObject
        {
            get
            {
                return _accountTransactionObject;
            }

            set
            {
                if (EqualityComparer<AccountTransactionObject>.Default.Equals(_accountTransactionObject, value) == false)
                {
                    var oldValue = _accountTransactionObject;
                    PersistenceHelper.SetReference(this, ref _accountTransactionObject, nameof(PortfolioManager.DatabaseModel.AccountTransactionObject.CurrencyConversionRateObject), value);
                    OnChanged(nameof(AccountTransactionObject), oldValue, value);
                }
            }
        }

        private PayoutObject _payoutObject;

        public PayoutObject PayoutObject
        {
            get
            {
                return _payoutObject;
            }

            set
            {
                if (EqualityComparer<PayoutObject>.Default.Equals(_payoutObject, value) == false)
                {
                    var oldValue = _payoutObject;
                    PersistenceHelper.SetReference(this, ref _payoutObject, nameof(PortfolioManager.DatabaseModel.PayoutObject.CurrencyConversionRateObject), value);
                    OnChanged(nameof(PayoutObject), oldValue, value);
                }
            }
        }

        private TradeExpenseObject _toTradeCurrencyTradeExpenseObject;

        public TradeExpenseObject ToTradeCurrencyTradeExpenseObject
        {
            get
            {
                return _toTradeCurrencyTradeExpenseObject;
            }

            set
            {
                if (EqualityComparer<TradeExpenseObject>.Default.Equals(_toTradeCurrencyTradeExpenseObject, value) == false)
                {
                    var oldValue = _toTradeCurrencyTradeExpenseObject;
                    // TradeExpenseObject holds two rate links. This setter pairs with
                    // ToTradeCurrencyCurrencyConversionRateObject, and the one below pairs with
                    // ToAccountCurrencyCurrencyConversionRateObject, so swapping the two
                    // back-reference names would cross the links.
                    PersistenceHelper.SetReference(this, ref _toTradeCurrencyTradeExpenseObject, nameof(TradeExpenseObject.ToTradeCurrencyCurrencyConversionRateObject), value);
                    OnChanged(nameof(ToTradeCurrencyTradeExpenseObject), oldValue, value);
                }
            }
        }

        private TradeExpenseObject _toAccountCurrencyTradeExpenseObject;

        public TradeExpenseObject ToAccountCurrencyTradeExpenseObject
        {
            get
            {
                return _toAccountCurrencyTradeExpenseObject;
            }

            set
            {
                if (EqualityComparer<TradeExpenseObject>.Default.Equals(_toAccountCurrencyTradeExpenseObject, value) == false)
                {
                    var oldValue = _toAccountCurrencyTradeExpenseObject;
                    PersistenceHelper.SetReference(this, ref _toAccountCurrencyTradeExpenseObject, nameof(TradeExpenseObject.ToAccountCurrencyCurrencyConversionRateObject), value);
                    OnChanged(nameof(ToAccountCurrencyTradeExpenseObject), oldValue, value);
                }
            }
        }

        private CurrencyObject _sourceCurrencyObject;

        /// <summary>
        /// This association name must equal the one on
        /// CurrencyObject.SourceCurrencyConversionRateObjects, because XPO pairs the two ends by
        /// this string; setting this reference through SetPropertyValue therefore also lists the
        /// rate under that currency.
        /// </summary>
        [Association("SourceCurrencyObject-SourceCurrencyConversionRateObjects")]
        public CurrencyObject SourceCurrencyObject
        {
            get
            {
                return _sourceCurrencyObject;
            }

            set
            {
                SetPropertyValue(nameof(SourceCurrencyObject), ref _sourceCurrencyObject, value);
            }
        }

        private decimal _conversionRate;

        /// <summary>
        /// The column holds 18 digits, 10 of them after the point, leaving at most 8 whole digits:
        /// 12345678.0123456789 fits, while 123456789 does not.
        /// </summary>
        [DbType("decimal(18, 10)")]
        public decimal ConversionRate
        {
            get
            {
                return _conversionRate;
            }

            set
            {
                SetPropertyValue(nameof(ConversionRate), ref _conversionRate, value);
            }
        }

        private CurrencyObject _targetCurrencyObject;

        /// <summary>
        /// Pairs with CurrencyObject.TargetCurrencyConversionRateObjects by name, so a rate appears
        /// under its source currency in one list and under its target currency in the other.
        /// </summary>
        [Association("TargetCurrencyObject-TargetCurrencyConversionRateObjects")]
        public CurrencyObject TargetCurrencyObject
        {
            get
            {
                return _targetCurrencyObject;
            }

            set
            {
                SetPropertyValue(nameof(TargetCurrencyObject), ref _targetCurrencyObject, value);
            }
        }
    }
}
