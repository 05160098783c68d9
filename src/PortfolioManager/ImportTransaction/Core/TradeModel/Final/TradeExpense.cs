/*
 * Holds one expense of an imported trade as bindable properties, each backed by a private field
 * and written through SetProperty. Each Is...Different or Is...Available flag sits beside the
 * value it pairs with and is stored on its own, since no setter here changes another property.
 * Validate hands the whole object to TradeExpenseValidator and refills ValidationErrors from its
 * result, while nothing in this class writes MappingErrors. Both error lists and both conversion
 * rates exist from construction, so callers need no null check on them unless a setter later
 * replaces a rate.
 */
using System;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// One cost or fee of an imported trade. Bound views are notified through SetProperty; mapping and
    /// validation errors are kept in separate lists so a new validation run never discards mapping
    /// problems.
    /// </summary>
    public class TradeExpense : SimpleBindableObject
    {
        /// <summary>
        /// Name starts as an empty string rather than null. TradeBase, AccountObject and
        /// CurrencyObject start as null, and TransactionDateTime starts at default(DateTime) until
        /// it is set.
        /// </summary>
        public TradeExpense()
        {
            // https://www.devexpress.com/Support/Center/Question/Details/Q641522/setting-a-string-textbox-control-s-value-to-null-disconnects-it-from-binding
            mName = string.Empty;
        }

        #region Validate

        public bool Validate()
        {
            {
                // Clearing first stops errors from an earlier run piling up, so a second call
                // after a problem is corrected reports only what is still wrong; MappingErrors is
                // left as it is.
                ValidationErrors.Clear();

                // The validator gets this object itself and no separate run call follows, so its
                // verdict is read straight from validator.Errors once it is constructed.
                var validator = new PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final.TradeExpenseValidator(this);
                if (validator.Errors.HasErrors)
                {
                    // Errors are copied only when there are some. For example, a validator that
                    // reports two errors leaves those two in ValidationErrors, and Validate
                    // returns false.
                    ValidationErrors.AddErrors(validator.Errors);
                }

                // True means the validator reported nothing for the current property values.
                return !validator.Errors.HasErrors;
            }
        }

        #endregion

        #region mMappingErrors

        /// <summary>
        /// The field is readonly and has only a getter, so the same list lives as long as the
        /// object, and callers add or clear errors through it rather than replacing it.
        /// </summary>
        private readonly Errors mMappingErrors = new Errors();
        public Errors MappingErrors
        {
            get { return mMappingErrors; }
        }

        #endregion

        #region mValidationErrors

        /// <summary>
        /// Ownership is the same as for MappingErrors, but Validate clears and refills this list on
        /// every call.
        /// </summary>
        private readonly Errors mValidationErrors = new Errors();
        public Errors ValidationErrors
        {
            get { return mValidationErrors; }
        }

        #endregion

        #region TradeBase

        private TradeBase mTradeBase;
        public TradeBase TradeBase
        {
            get { return mTradeBase; }
            // The lambda must name the property whose field is written, because it tells
            // SetProperty which property changed.
            set { SetProperty(ref mTradeBase, value, () => TradeBase); }
        }

        #endregion

        #region Name

        private string mName;
        public string Name
        {
            get { return mName; }
            set { SetProperty(ref mName, value, () => Name); }
        }

        #endregion

        #region TradeExpenseType

        private TradeExpenseType mTradeExpenseType;
        public TradeExpenseType TradeExpenseType
        {
            get { return mTradeExpenseType; }
            set { SetProperty(ref mTradeExpenseType, value, () => TradeExpenseType); }
        }

        #endregion

        #region IsTransactionDateTimeDifferent

        /// <summary>
        /// The field name differs from the property name. Notification uses the property named in
        /// the setter's lambda, so bindings see IsTransactionDateTimeDifferent.
        /// </summary>
        private bool mIsDateTimeDifferent;

        public bool IsTransactionDateTimeDifferent
        {
            get { return mIsDateTimeDifferent; }
            set { SetProperty(ref mIsDateTimeDifferent, value, () => IsTransactionDateTimeDifferent); }
        }

        #endregion

        #region TransactionDateTime

        /// <summary>
        /// Stored apart from IsTransactionDateTimeDifferent, so setting that flag neither clears
        /// nor fills this value.
        /// </summary>
        private DateTime mTransactionDateTime;

        public DateTime TransactionDateTime
        {
            get { return mTransactionDateTime; }
            set { SetProperty(ref mTransactionDateTime, value, () => TransactionDateTime); }
        }

        #endregion

        #region IsAccountDifferent

        private bool mIsAccountDifferent;

        public bool IsAccountDifferent
        {
            get { return mIsAccountDifferent; }
            set { SetProperty(ref mIsAccountDifferent, value, () => IsAccountDifferent); }
        }

        #endregion

        #region AccountObject

        /// <summary>
        /// Kept apart from IsAccountDifferent, so the account stays as set whatever the flag holds.
        /// </summary>
        private AccountObject mAccountObject;
        public AccountObject AccountObject
        {
            get { return mAccountObject; }
            set { SetProperty(ref mAccountObject, value, () => AccountObject); }
        }

        #endregion

        #region IsCurrencyDifferent

        private bool mIsCurrencyDifferent;

        public bool IsCurrencyDifferent
        {
            get { return mIsCurrencyDifferent; }
            set { SetProperty(ref mIsCurrencyDifferent, value, () => IsCurrencyDifferent); }
        }

        #endregion

        #region CurrencyObject

        private CurrencyObject mCurrencyObject;
        public CurrencyObject CurrencyObject
        {
            get { return mCurrencyObject; }
            set { SetProperty(ref mCurrencyObject, value, () => CurrencyObject); }
        }

        #endregion

        #region Amount

        /// <summary>
        /// Starts at zero and is stored as given, with no sign or range check in this class.
        /// </summary>
        private decimal mAmount;

        public decimal Amount
        {
            get { return mAmount; }
            set { SetProperty(ref mAmount, value, () => Amount); }
        }

        #endregion

        #region IsToTradeCurrencyCurrencyConversionRateAvailable

        private bool mIsToTradeCurrencyCurrencyConversionRateAvailable;

        public bool IsToTradeCurrencyCurrencyConversionRateAvailable
        {
            get { return mIsToTradeCurrencyCurrencyConversionRateAvailable; }
            set { SetProperty(ref mIsToTradeCurrencyCurrencyConversionRateAvailable, value, () => IsToTradeCurrencyCurrencyConversionRateAvailable); }
        }

        #endregion

        #region ToTradeCurrencyCurrencyConversionRate

        /// <summary>
        /// Starts as a new instance so readers get an object before any rate is assigned. The
        /// setter can still replace it with any value, including null.
        /// </summary>
        private CurrencyConversionRate mToTradeCurrencyCurrencyConversionRate = new CurrencyConversionRate();

        public CurrencyConversionRate ToTradeCurrencyCurrencyConversionRate
        {
            get { return mToTradeCurrencyCurrencyConversionRate; }
            set { SetProperty(ref mToTradeCurrencyCurrencyConversionRate, value, () => ToTradeCurrencyCurrencyConversionRate); }
        }

        #endregion

        #region IsToAccountCurrencyCurrencyConversionRateAvailable

        private bool mIsToAccountCurrencyCurrencyConversionRateAvailable;

        public bool IsToAccountCurrencyCurrencyConversionRateAvailable
        {
            get { return mIsToAccountCurrencyCurrencyConversionRateAvailable; }
            set { SetProperty(ref mIsToAccountCurrencyCurrencyConversionRateAvailable, value, () => IsToAccountCurrencyCurrencyConversionRateAvailable); }
        }

        #endregion

        #region IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate

        /// <summary>
        /// Like the other flags, this is only stored. No code here derives
        /// ToAccountCurrencyCurrencyConversionRate from ToTradeCurrencyCurrencyConversionRate.
        /// </summary>
        private bool mIsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate;

        public bool IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate
        {
            get { return mIsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate; }
            set { SetProperty(ref mIsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate, value, () => IsToAccountCurrencyCurrencyConversionRateViaTradeCurrencyCurrencyConversionRate); }
        }

        #endregion

        #region ToAccountCurrencyCurrencyConversionRate

        /// <summary>
        /// Also starts as a new instance, so readers get an object rather than null until the
        /// setter replaces it.
        /// </summary>
        private CurrencyConversionRate mToAccountCurrencyCurrencyConversionRate = new CurrencyConversionRate();

        public CurrencyConversionRate ToAccountCurrencyCurrencyConversionRate
        {
            get { return mToAccountCurrencyCurrencyConversionRate; }
            set { SetProperty(ref mToAccountCurrencyCurrencyConversionRate, value, () => ToAccountCurrencyCurrencyConversionRate); }
        }

        #endregion
    }
}
