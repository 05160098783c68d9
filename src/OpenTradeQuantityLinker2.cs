/*
 * Hooks an open-trade window so that a change to the Price or the Quantity of its original
 * quantity object reruns the sold-quantity allocation over all of the trade's quantity objects.
 */
using PortfolioManager.UI.Window.Trade.Entry.Common;
using System.Linq.Expressions;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.DatabaseModel;

public sealed class OpenTradeQuantityLinker2
{
    public static void Link(PropertyChangedLinks propertyChangedLinks, IOpenTradeWindow openTradeWindow)
    {
        // The watched object is fixed when Link runs, while the callback rereads
        // OpenTradeQuantityObjects on each change.
        propertyChangedLinks.WatchShallow(openTradeWindow.OpenTradeBaseObject.OriginalOpenTradeQuantityObject, x => x.Price, () =>
        {
            OpenTradeAllocator.AllocateSoldQuantities(openTradeWindow.OpenTradeBaseObject.OpenTradeQuantityObjects);
        });

        propertyChangedLinks.WatchShallow(openTradeWindow.OpenTradeBaseObject.OriginalOpenTradeQuantityObject, x => x.Quantity, () =>
        {
            OpenTradeAllocator.AllocateSoldQuantities(openTradeWindow.OpenTradeBaseObject.OpenTradeQuantityObjects);
        });

    }
}
