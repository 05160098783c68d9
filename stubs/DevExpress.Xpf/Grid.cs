// Stand-in for DevExpress.Xpf.Grid and DevExpress.Xpf.Grid.LookUp (DevExpress WPF data grid:
// GridControl, its columns, summaries and views, LookUpEdit). Written from the program's callers
// and .xaml files only.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode
    {
        None
    }

    public class ItemsSourceChangedEventArgs : EventArgs
    {
        public ItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }

        public object OldItemsSource { get; private set; }
        public object NewItemsSource { get; private set; }
    }

    /// <summary>A control that shows the items of a source, one of which is selected.</summary>
    public abstract class DataControlBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase),
                new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
        public bool ShowBorder { get; set; }
        public bool AllowColumnMRUFilterList { get; set; }
        public bool AllowMRUFilterList { get; set; }
        public bool AllowLiveDataShaping { get; set; }

        /// <summary>Raised whenever <see cref="ItemsSource"/> is replaced.</summary>
        public event EventHandler<ItemsSourceChangedEventArgs> ItemsSourceChanged;

        static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataControlBase control = (DataControlBase)d;
            EventHandler<ItemsSourceChangedEventArgs> handler = control.ItemsSourceChanged;
            if (handler != null)
                handler(control, new ItemsSourceChangedEventArgs(e.OldValue, e.NewValue));
        }
    }

    /// <summary>The grid: columns, total summaries and a view that draws the rows.</summary>
    public class GridControl : DataControlBase
    {
        readonly ObservableCollection<GridColumn> columns = new ObservableCollection<GridColumn>();
        readonly ObservableCollection<GridSummaryItem> totalSummary = new ObservableCollection<GridSummaryItem>();
        DataViewBase view;

        public ObservableCollection<GridColumn> Columns { get { return columns; } }
        public ObservableCollection<GridSummaryItem> TotalSummary { get { return totalSummary; } }

        public DataViewBase View
        {
            get { return view; }
            set { view = value; }
        }

        public void BeginDataUpdate()
        {
        }

        public void EndDataUpdate()
        {
        }

        public void UpdateGroupSummary()
        {
        }

        public void UpdateTotalSummary()
        {
        }

        /// <summary>Layouts are not kept by this stand-in: nothing is written.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
        }

        /// <summary>Layouts are not kept by this stand-in: the stream is not read.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
        }
    }

    /// <summary>Options for saving and restoring a grid layout, set on the grid.</summary>
    public static class DataControlSerializationOptions
    {
        public static readonly DependencyProperty AddNewColumnsProperty =
            DependencyProperty.RegisterAttached("AddNewColumns", typeof(bool), typeof(DataControlSerializationOptions), new PropertyMetadata(true));
        public static readonly DependencyProperty RemoveOldColumnsProperty =
            DependencyProperty.RegisterAttached("RemoveOldColumns", typeof(bool), typeof(DataControlSerializationOptions), new PropertyMetadata(true));

        public static void SetAddNewColumns(DependencyObject element, bool value)
        {
            element.SetValue(AddNewColumnsProperty, value);
        }

        public static void SetRemoveOldColumns(DependencyObject element, bool value)
        {
            element.SetValue(RemoveOldColumnsProperty, value);
        }
    }

    public class GridColumn : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public BindingBase Binding { get; set; }
        public ControlTemplate DisplayTemplate { get; set; }
        public Style PrintCellStyle { get; set; }
        public Style HeaderStyle { get; set; }
        /// <summary>A DevExpress.Data.UnboundColumnType value.</summary>
        public object UnboundType { get; set; }
        /// <summary>A DevExpress.Utils.DefaultBoolean value.</summary>
        public object AllowEditing { get; set; }
        public bool Visible { get; set; } = true;
        public BaseEditSettings EditSettings { get; set; }
    }

    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        /// <summary>A DevExpress.Data.SummaryItemType value.</summary>
        public object SummaryType { get; set; }
        public string DisplayFormat { get; set; }
    }

    /// <summary>How a grid's rows are drawn.</summary>
    public abstract class DataViewBase : Control
    {
        readonly ObservableCollection<BarItem> rowCellMenuCustomizations = new ObservableCollection<BarItem>();

        public bool ShowTotalSummary { get; set; }
        public ObservableCollection<BarItem> RowCellMenuCustomizations { get { return rowCellMenuCustomizations; } }
    }

    public abstract class GridViewBase : DataViewBase
    {
    }

    public enum BestFitArea
    {
        All
    }

    public class CellValueChangedEventArgs : EventArgs
    {
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>Rows as a table.</summary>
    public class TableView : GridViewBase, DevExpress.Xpf.Printing.IPrintableControl
    {
        public bool AutoWidth { get; set; }
        public bool AllowBestFit { get; set; }
        public BestFitArea BestFitArea { get; set; }
        public BestFitMode BestFitMode { get; set; }
        public Style RowStyle { get; set; }

        /// <summary>Raised when the user edits a cell, which this stand-in does not draw.</summary>
        public event CellValueChangedEventHandler CellValueChanged;

        public void BestFitColumns()
        {
        }
    }

    public enum ShowSearchPanelMode
    {
        Always,
        Never
    }

    /// <summary>Rows as cards.</summary>
    public class CardView : GridViewBase
    {
        public ShowSearchPanelMode ShowSearchPanelMode { get; set; }
    }
}

namespace DevExpress.Xpf.Grid.LookUp
{
    /// <summary>An editor that picks its value from a drop-down list.</summary>
    public class LookUpEdit : DevExpress.Xpf.Editors.LookUpEditBase
    {
    }
}
