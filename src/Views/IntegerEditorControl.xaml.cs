/*
 * A user control exposing three bindable dependency properties, a printing-mode flag defaulting to
 * false, a style for text editing and the integer value, each wrapped by a CLR property that only
 * reads or writes the registered value.
 */
using System.Windows;

namespace Views
{
    /// <summary>
    /// Interaction logic for IntegerEditorControl.xaml
    /// </summary>
    public sealed partial class IntegerEditorControl : NotifyingUserControl
    {
        public static readonly DependencyProperty IsPrintingModeProperty =
            DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(IntegerEditorControl),
                new PropertyMetadata(false));

        public static readonly DependencyProperty TextEditStyleProperty =
            DependencyProperty.Register("TextEditStyle", typeof(System.Windows.Style), typeof(IntegerEditorControl));

        /// <summary>
        /// Registered as object with no metadata, so its default is null and any value type can be
        /// bound.
        /// </summary>
        public static readonly DependencyProperty IntegerValueProperty =
            DependencyProperty.Register("IntegerValue", typeof(object), typeof(IntegerEditorControl));

        /// <summary>
        /// WPF bindings set dependency properties directly, bypassing these wrappers, so no logic
        /// belongs in them.
        /// </summary>
        public bool IsPrintingMode {
            get => (bool)GetValue(IsPrintingModeProperty);
            set => SetValue(IsPrintingModeProperty, value);
        }

        public System.Windows.Style TextEditStyle {
            get => (System.Windows.Style)GetValue(TextEditStyleProperty);
            set => SetValue(TextEditStyleProperty, value);
        }

        public object IntegerValue {
            get => GetValue(IntegerValueProperty);
            set => SetValue(IntegerValueProperty, value);
        }

        public IntegerEditorControl()
        {
            InitializeComponent();
        }
    }
}
