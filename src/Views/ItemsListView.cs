/*
 * A user control that exposes a bindable ItemsSource accepting any IEnumerable. It is registered
 * without metadata, so it defaults to null and binds one-way unless a binding asks for more.
 */
using System.Collections;
using System.Windows;

namespace Views
{
    public sealed partial class ItemsListView : NotifyingUserControl
    {
        public ItemsListView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(StringResolver.GetString(-997620115),
            typeof(IEnumerable), typeof(ItemsListView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
    }
}
