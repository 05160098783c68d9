/*
 * State holder for a query node that exposes its items, model state, selection and expansion
 * flags, document, filter and two lists. The constructor gives the secondary-items list an empty
 * list, while the series-node list stays null until SetItems is called.
 */
using System.Collections.Generic;

internal sealed class QueryContext : ComponentBase, IPositionSource, IItemListEditor, IItemList
{
    private IList<ItemGroup2> secondaryItems;
    private IList<ChartSeriesNode> seriesNodes;

    public IEnumerable<ComponentBase> Items;
    public ModelBase State;
    public bool IsSelected;
    public bool IsExpanded;

    public QueryContext()
    {
        SetSecondaryItems(new List<ItemGroup2>());
    }

    public LabelledItem Document { get; set; }

    public IEnumerable<LabelledItem> Documents { get; set; }

    public Expression2 Filter { get; set; }

    public bool IsEnabled { get; set; }

    public IList<ItemGroup2> GetSecondaryItems()
    {
        return secondaryItems;
    }

    public void SetSecondaryItems(IList<ItemGroup2> items)
    {
        secondaryItems = items;
    }

    /// <summary>
    /// GetItems returns the series-node list, not the public Items field.
    /// </summary>
    public IList<ChartSeriesNode> GetItems()
    {
        return seriesNodes;
    }

    public void SetItems(IList<ChartSeriesNode> items)
    {
        seriesNodes = items;
    }
}
