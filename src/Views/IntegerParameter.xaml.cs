/*
 * A user control that exposes two dependency properties, a text alignment and a value of any type,
 * for its markup to bind to. Both values live in the WPF property system, not in fields.
 */
using System.Windows;

namespace Views
{
    /// <summary>
    /// Interaktionslogik für AlignedValueControl.xaml
    /// </summary>
    public sealed partial class AlignedValueControl : NotifyingUserControl
    {
        public AlignedValueControl()
        {
            InitializeComponent();
        }

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// Unset instances report Left.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(AlignedValueControl), new PropertyMetadata(TextAlignment.Left));

        public object IntegerValue
        {
            get => GetValue(IntegerValueProperty);
            set => SetValue(IntegerValueProperty, value);
        }

        /// <summary>
        /// No metadata is given, so the default is null and any object is accepted.
        /// </summary>
        public static readonly DependencyProperty IntegerValueProperty =
            DependencyProperty.Register("IntegerValue", typeof(object), typeof(AlignedValueControl));
    }
}
