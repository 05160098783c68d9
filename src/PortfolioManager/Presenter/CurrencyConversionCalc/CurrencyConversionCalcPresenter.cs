/*
 * Backs a modal dialog where the user enters an amount in one currency and the matching amount in
 * another, and reads back the rate between them. ConversionRate is computed from FromValue and
 * ToValue, and the dependency tree links it to both. OK sets WasOkClicked and then closes the
 * view, while Cancel only closes it, so WasOkClicked is true only after the dialog was closed with
 * OK.
 */
namespace PortfolioManager.Presenter.CurrencyConversionCalc
{
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Util;
    using DatabaseModel;
    using GalaSoft.MvvmLight.CommandWpf;

    public class CurrencyConversionCalcPresenter : ModelHolderBase<CurrencyConversionCalcView>
    {
        private readonly ICommand _okCommand;
        private readonly ICommand _cancelCommand;

        private decimal _fromValue;
        private readonly CurrencyObject _fromCurrency;
        private decimal _toValue;
        private readonly CurrencyObject _toCurrency;
        /// <summary>
        /// Only the OK command sets this to true; the private setter keeps outside code from
        /// changing it.
        /// </summary>
        private bool _wasOkClicked;

        public CurrencyConversionCalcPresenter(CurrencyConversionCalcView view, CurrencyObject fromCurrency, CurrencyObject toCurrency)
            : base(view)
        {
            _fromCurrency = fromCurrency;
            _toCurrency = toCurrency;
            // Both amounts start at zero, so the first rate is whatever SafeDivide gives for zero
            // divided by zero.
            _fromValue = 0M;
            _toValue = 0M;
            WasOkClicked = false;

            _okCommand = new RelayCommand(() =>
            {
                WasOkClicked = true;
                // WasOkClicked is set before Close, so it already reads true when the view closes.
                GetModel().Close();
            });
            _cancelCommand = new RelayCommand(() =>
            {
                GetModel().Close();
            });
        }

        public ICommand OkCommand => _okCommand;
        public ICommand CancelCommand => _cancelCommand;

        public decimal FromValue
        {
            get { return _fromValue; }
            set
            {
                SetProperty(ref _fromValue, value, 
                    () => this.GetPropertyName(() => FromValue),
                    new { FromValue });
            }
        }

        public CurrencyObject FromCurrency => _fromCurrency;

        public decimal ToValue
        {
            get { return _toValue; }
            set
            {
                SetProperty(ref _toValue, value,
                    () => this.GetPropertyName(() => ToValue),
                    new { ToValue });
            }
        }

        public CurrencyObject ToCurrency => _toCurrency;

        /// <summary>
        /// ToValue goes first and FromValue second: for FromValue 100 and ToValue 85, the result is
        /// 0.85.
        /// </summary>
        public decimal? ConversionRate => DecimalMath.SafeDivide(ToValue, FromValue);

        public bool WasOkClicked
        {
            get { return _wasOkClicked; }
            private set { _wasOkClicked = value; }
        }

        /// <summary>
        /// ConversionRate has no setter and is computed from the two amounts, so it is registered
        /// as depending on both FromValue and ToValue.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);
            this.AddPropertyDependency(propertyDependencyTree, (() => ConversionRate), (() => FromValue));
            this.AddPropertyDependency(propertyDependencyTree, (() => ConversionRate), (() => ToValue));
        }
    }
}
