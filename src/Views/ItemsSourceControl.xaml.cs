/*
 * A user control with a bindable ItemsSource dependency property, so XAML can bind any enumerable
 * to it. The property is registered without metadata, so its value starts as null.
 */
using System.Collections;

namespace Views
{
    public sealed partial class ItemsSourceControl
    {
        public static readonly System.Windows.DependencyProperty ItemsSourceProperty = System.Windows.DependencyProperty.Register( 
            nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsSourceControl));
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ItemsSourceControl()
        {
            InitializeComponent();
        }
    }
}
