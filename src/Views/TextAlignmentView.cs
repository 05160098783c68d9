namespace Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TextAlignmentView.xaml
    /// </summary>
    public sealed partial class TextAlignmentView : NotifyingUserControl
    {
        public TextAlignmentView()
        {
            this.InitializeComponent();
        }

        // Using a DependencyProperty as the backing store for TextAlignment.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(TextAlignmentView), new PropertyMetadata(TextAlignment.Left));

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)this.GetValue(TextAlignmentProperty); }
            set { this.SetValue(TextAlignmentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PercentValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PercentValueProperty = DependencyProperty.Register(StringResolver.GetString(-997535585), typeof(object), typeof(TextAlignmentView));

        public object PercentValue
        {
            get { return this.GetValue(PercentValueProperty); }
            set { this.SetValue(PercentValueProperty, value); }
        }
    }
}
