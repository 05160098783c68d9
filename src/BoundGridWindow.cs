/*
 * Shows T0 items in a pivot grid that is bound once, at construction, to a single list owned by
 * this window. Each data load queues a refresh on the window's dispatcher at Background priority.
 * The refresh swaps the list's contents inside one grid update batch and then fits the columns.
 */
using System;
using System.Windows;
using System.Windows.Threading;

public abstract class BoundGridWindow<T0, T1> : PivotGridViewModelBase<T0, T1>
{
    private readonly ObservableList<T0> _items;

    protected BoundGridWindow(Window owner, ViewContext2 viewContext, string title) : base(owner, viewContext, title)
    {
        _items = new ObservableList<T0>();

        GetGridContext().GetPivotGrid().DataSource = GetBoundItems();
    }

    public ObservableList<T0> GetBoundItems()
    {
        return _items;
    }

    protected override void OnDataLoaded(OptionalValue<TaggedList<T0, T1>> data)
    {
        base.OnDataLoaded(data);

        GetDispatcher().BeginInvoke(new Action(() =>
        {
            GetGridContext().GetPivotGrid().BeginUpdate();

            GetBoundItems().Clear();

            // Empty data leaves the grid cleared rather than still showing the previous load.
            if (data.HasValue())
            {
                GetBoundItems().AddRange(data.Value.GetItems());
            }

            GetGridContext().GetPivotGrid().EndUpdate();

            GetGridContext().GetPivotGrid().BestFit();
        }), DispatcherPriority.Background);
    }
}
