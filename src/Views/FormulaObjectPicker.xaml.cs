/*
 * Picker control that takes a list of formula objects and a selected object, plus an optional
 * button with a command and a click event. Each value is stored in a dependency property so XAML
 * can bind it. A button click runs the subscribers with the whole control disabled, then enables
 * it again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PortfolioManager.DatabaseModel.Formula;

namespace Views
{
    public partial class FormulaObjectPicker : NotifyingUserControl
    {
        public FormulaObjectPicker()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty FormulaObjectsProperty = DependencyProperty.Register(
            StringResolver.GetString(-997531733), typeof(IEnumerable<FormulaObject>), typeof(FormulaObjectPicker));

        /// <summary>
        /// Two-way binding is the default here, so a choice made in the picker flows back to the
        /// bound source without setting Mode in XAML.
        /// </summary>
        public static readonly DependencyProperty SelectedFormulaObjectProperty = DependencyProperty.Register(
            StringResolver.GetString(-997531746), typeof(FormulaObject), typeof(FormulaObjectPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The button stays hidden unless a binding or setter turns it on.
        /// </summary>
        public static readonly DependencyProperty IsButtonVisibleProperty = DependencyProperty.Register(
            StringResolver.GetString(-997531925), typeof(bool), typeof(FormulaObjectPicker), new PropertyMetadata(false));

        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register(
            StringResolver.GetString(-997531951), typeof(ICommand), typeof(FormulaObjectPicker));

        public IEnumerable<FormulaObject> FormulaObjects
        {
            get { return (IEnumerable<FormulaObject>)GetValue(FormulaObjectsProperty); }
            set { SetValue(FormulaObjectsProperty, value); }
        }

        public FormulaObject SelectedFormulaObject
        {
            get { return (FormulaObject)GetValue(SelectedFormulaObjectProperty); }
            set { SetValue(SelectedFormulaObjectProperty, value); }
        }

        public bool IsButtonVisible
        {
            get { return (bool)GetValue(IsButtonVisibleProperty); }
            set { SetValue(IsButtonVisibleProperty, value); }
        }

        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        public event RoutedEventHandler ButtonClick;

        protected void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // The delegate is copied once so the null check and the call use the same list of
            // subscribers.
            var handler = ButtonClick;
            // With no subscribers, the control is never disabled and nothing runs.
            if (handler != null)
            {
                // Handlers run synchronously between these two calls. If a handler throws, the
                // enable step is skipped and IsEnabled stays false.
                DisableDuringClick(sender, e);
                handler(sender, e);
                EnableAfterClick(sender, e);
            }
        }

        protected void DisableDuringClick(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
        }

        protected void EnableAfterClick(object sender, RoutedEventArgs e)
        {
            IsEnabled = true;
        }
    }
}
