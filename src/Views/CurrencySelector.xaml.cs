/*
 * Presents a bindable list of currencies, a two-way selected currency and an optional button whose
 * command and visibility come from bindings. A button click raises OkClick, with the control
 * disabled while subscribers run and enabled again afterward. InverseBoolConverter negates
 * booleans for bindings in either direction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PortfolioManager.DatabaseModel;

namespace Views
{
    public partial class CurrencySelector : NotifyingUserControl
    {
        public static readonly DependencyProperty CurrencyObjectsProperty = DependencyProperty.Register("CurrencyObjects", typeof(IEnumerable<CurrencyObject>), typeof(CurrencySelector));
        /// <summary>
        /// BindsTwoWayByDefault lets a selection made in the control flow back to the bound source
        /// without Mode=TwoWay on the binding.
        /// </summary>
        public static readonly DependencyProperty SelectedCurrencyObjectProperty = DependencyProperty.Register("SelectedCurrencyObject", typeof(CurrencyObject), typeof(CurrencySelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Starts as false until a binding or setter changes it.
        /// </summary>
        public static readonly DependencyProperty IsButtonVisibleProperty = DependencyProperty.Register("IsButtonVisible", typeof(bool), typeof(CurrencySelector), new PropertyMetadata(false));
        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register("ButtonCommand", typeof(System.Windows.Input.ICommand), typeof(CurrencySelector));

        public IEnumerable<CurrencyObject> CurrencyObjects
        {
            get { return (IEnumerable<CurrencyObject>)GetValue(CurrencyObjectsProperty); }
            set { SetValue(CurrencyObjectsProperty, value); }
        }

        public CurrencyObject SelectedCurrencyObject
        {
            get { return (CurrencyObject)GetValue(SelectedCurrencyObjectProperty); }
            set { SetValue(SelectedCurrencyObjectProperty, value); }
        }

        public bool IsButtonVisible
        {
            get { return (bool)GetValue(IsButtonVisibleProperty); }
            set { SetValue(IsButtonVisibleProperty, value); }
        }

        public System.Windows.Input.ICommand ButtonCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        public CurrencySelector()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler OkClick;

        protected virtual void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // invocation list, even if a subscriber is removed in between.
            RoutedEventHandler handler = OkClick;
            // With no subscribers nothing happens, not even the disable and enable steps.
            if (handler != null)
            {
                this.OnBeforeSubmit(sender, e);
                handler(sender, e);
                this.OnAfterSubmit(sender, e);
            }
        }

        protected virtual void OnBeforeSubmit(object sender, RoutedEventArgs e)
        {
            // Disabling the whole control while the OkClick handlers run keeps its inputs,
            // including the button, from being used during that time.
            IsEnabled = false;
        }
        protected virtual void OnAfterSubmit(object sender, RoutedEventArgs e)
        {
            IsEnabled = true;
        }
    }

    public sealed class InverseBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                // true becomes false and false becomes true.
                return !System.Convert.ToBoolean(value);
            }

            // Any value that is not a bool, null included, yields UnsetValue, so the binding
            // behaves as if no value was produced.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Negation is its own inverse, so converting back reuses Convert: false read from the
            // target becomes true for the source.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
