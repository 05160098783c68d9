/*
 * Grid window base that binds its grid once to a single observable list and, on each data load,
 * replaces the list's contents rather than the source, inside one begin/end update batch.
 */
using System.Windows;

/// <summary>
/// Base class of windows that show their loaded items in a grid.
/// </summary>
public abstract class GridWindowBase<T0, T1> : LayoutGridViewModel<T0, T1>
{
    private readonly ObservableList<T0> _gridItems;

    protected GridWindowBase(Window window, ViewContext2 context, string layoutName)
        : base(window, context, layoutName)
    {
        _gridItems = new ObservableList<T0>();
        GetGridModel().Grid.ItemsSource = GetGridItems();
    }

    protected ObservableList<T0> GetGridItems()
    {
        return _gridItems;
    }

    protected override void OnDataLoading(OptionalValue<TaggedList<T0, T1>> data)
    {
        base.OnDataLoading(data);

        GetGridModel().Grid.BeginDataUpdate();

        GetGridItems().Clear();

        // When the optional data is empty the grid is left cleared.
        if (data.HasValue())
            GetGridItems().AddRange(data.Value.GetItems());

        GetGridModel().Grid.EndDataUpdate();
    }
}
