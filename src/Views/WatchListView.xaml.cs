/*
 * Exposes a collection of watch list objects and a selected object as dependency properties for
 * the view's markup to bind. It has no code beyond InitializeComponent.
 */
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for WatchListView.xaml
    /// </summary>
    public sealed partial class WatchListView : NotifyingUserControl
    {
        public static readonly DependencyProperty WatchListObjectsProperty = DependencyProperty.Register("WatchListObjects", typeof(IEnumerable<WatchListObject>), typeof(WatchListView));
        /// <summary>
        /// Unlike the collection, the selection binds two-way by default, so picking an item writes
        /// it back to the bound source; it starts as null.
        /// </summary>
        public static readonly DependencyProperty SelectedWatchListObjectProperty = DependencyProperty.Register("SelectedWatchListObject", typeof(WatchListObject), typeof(WatchListView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public WatchListView()
        {
            InitializeComponent();
        }

        public IEnumerable<WatchListObject> WatchListObjects
        {
            get { return (IEnumerable<WatchListObject>)GetValue(WatchListObjectsProperty); }
            set { SetValue(WatchListObjectsProperty, value); }
        }
        public WatchListObject SelectedWatchListObject
        {
            get { return (WatchListObject)GetValue(SelectedWatchListObjectProperty); }
            set { SetValue(SelectedWatchListObjectProperty, value); }
        }
    }
}
