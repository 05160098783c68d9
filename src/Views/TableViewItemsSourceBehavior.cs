/*
 * When attached to a GridControl, the behavior asks its TableView to best-fit column widths. It
 * does so when the grid loads, when its items source is replaced, when the collection changes, or
 * when any item raises PropertyChanged. Listeners are added on attach or when a new source
 * arrives, and removed on detach or when a source is replaced. Every trigger ends in
 * SetBestFitOnColumns, which queues the resize on the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpf.Grid;

namespace Views
{
    /// <summary>
    /// This behavior makes DevExpress best fit column auto size the width of each column after loading
    /// for items source bound GridControl.
    /// </summary>
    public sealed class TableViewItemsSourceBehavior : System.Windows.Interactivity.Behavior<GridControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // A source bound before attachment raises no ItemsSourceChanged for this behavior, so
            // its listeners are added here.
            if (AssociatedObject.ItemsSource != null)
                AddListenersToItemsSource(AssociatedObject.ItemsSource);

            AssociatedObject.ItemsSourceChanged += OnItemsSourceChanged;
            AssociatedObject.Loaded += OnLoaded;
        }

        private void OnLoaded(object inSender, RoutedEventArgs? inArgs)
        {
            SetBestFitOnColumns();
        }

        protected override void OnDetaching()
        {
            // A null source fails every type check in the remove helpers, so a grid with no source
            // detaches without error.
            RemoveListenersToItemsSource(AssociatedObject.ItemsSource);
            AssociatedObject.ItemsSourceChanged -= OnItemsSourceChanged;
            AssociatedObject.Loaded -= OnLoaded;
            base.OnDetaching();
        }

        /// <summary>
        /// Any view that is not a TableView is left unchanged. Each call queues its own best fit,
        /// so several quick changes queue several resizes.
        /// </summary>
        private void SetBestFitOnColumns()
        {
            //Post on the dispatcher after any UI updates on DispatcherPriority.Background.
            if(AssociatedObject.View is TableView view)
                Dispatcher.BeginInvoke(new Action<TableView>(inView => inView.BestFitColumns()), DispatcherPriority.Background, view);
        }

        private void OnItemsSourceChanged(object? inSender, ItemsSourceChangedEventArgs inArgs)
        {
            // Handlers on the old source are removed before new ones are added, so the replaced
            // source and its items stop triggering resizes.
            if (inArgs.OldItemsSource != null)
                RemoveListenersToItemsSource(inArgs.OldItemsSource);
                
            if (inArgs.NewItemsSource != null)
                AddListenersToItemsSource(inArgs.NewItemsSource);
            SetBestFitOnColumns();
        }
   
        private void AddListenersToItemsSource(object? inItemsSource)
        {
            // For an IBindingList only ListChanged is watched. The early return skips the
            // CollectionChanged and per-item handlers even when the list also supports them.
            if(inItemsSource is IBindingList)
            { 
                (inItemsSource as IBindingList)!.ListChanged += OnCollectionChanged;
                return;
            }

            AddCollectionChangedEventHandler(inItemsSource);
            AddPropertyChangedEventHandlers(inItemsSource);
        }

        private void RemoveListenersToItemsSource(object? inItemsSource)
        {
            if(inItemsSource is IBindingList)
            { 
                (inItemsSource as IBindingList)!.ListChanged -= OnCollectionChanged;
                return;
            }

            RemoveCollectionChangedEventHandler(inItemsSource);
            RemovePropertyChangedEventHandlers(inItemsSource);
        }

        private void AddCollectionChangedEventHandler(object? inItemsSource)
        {
            if (inItemsSource is INotifyCollectionChanged inSource)
                inSource.CollectionChanged += OnCollectionChanged;
        }

        private void RemoveCollectionChangedEventHandler(object? inItemsSource)
        {
            if (inItemsSource is INotifyCollectionChanged inSource)
                inSource.CollectionChanged -= OnCollectionChanged;
        }

        /// <summary>
        /// Only items present at call time get a handler. Items added later are hooked when
        /// OnCollectionChanged passes NewItems here.
        /// </summary>
        private void AddPropertyChangedEventHandlers(object? inItemsSource)
        {
            if (inItemsSource is IEnumerable inCollection)
                foreach (var viewModel in inCollection)
                    if (viewModel is INotifyPropertyChanged inViewModel)
                        inViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        private void RemovePropertyChangedEventHandlers(object? inItemsSource)
        {
            if (inItemsSource is IEnumerable inCollection)
                foreach (var viewModel in inCollection)
                    if (viewModel is INotifyPropertyChanged inViewModel)
                        inViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        /// <summary>
        /// NewItems and OldItems are lists, so the same helpers hook or unhook just the affected
        /// rows. For example, replacing one row hooks the new row and unhooks the old one.
        /// </summary>
        private void OnCollectionChanged(object? inObject, NotifyCollectionChangedEventArgs inArgs)
        {
            if (inArgs.NewItems != null)
                AddPropertyChangedEventHandlers(inArgs.NewItems);

            if (inArgs.OldItems != null)
                RemovePropertyChangedEventHandlers(inArgs.OldItems);

            SetBestFitOnColumns();
        }

        /// <summary>
        /// A change to any property of a hooked item refits the columns, whether or not that
        /// property is shown in a column.
        /// </summary>
        private void OnViewModelPropertyChanged(object? inViewModel, PropertyChangedEventArgs inArgs)
        {
            SetBestFitOnColumns();
        }

        /// <summary>
        /// This overload handles IBindingList.ListChanged. It has the same name as the collection
        /// handler, and the argument type selects it.
        /// </summary>
        private void OnCollectionChanged(object? inObject, ListChangedEventArgs inArgs)
        {
            SetBestFitOnColumns();
        }
    }
}
