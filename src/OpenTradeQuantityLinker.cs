using PortfolioManager.Util.PropertyChangedLinker;

/// <summary>
/// The reinvestment editor's counterpart of OpenTradeQuantityLinker2: a change to the price or
/// quantity of the original entry redistributes the sold quantities over the open quantities.
/// </summary>
public sealed class OpenTradeQuantityLinker
{
	public static void LinkOpenTradeQuantity(PropertyChangedLinks propertyChangedLinks, ICurrencyConversionView2 window)
	{
		propertyChangedLinks.WatchShallow(window.OpenShareTradeObject.OriginalOpenTradeQuantityObject, x => x.Price, () =>
		{
			OpenTradeAllocator.AllocateSoldQuantities(window.OpenShareTradeObject.OpenTradeQuantityObjects);
		});

		propertyChangedLinks.WatchShallow(window.OpenShareTradeObject.OriginalOpenTradeQuantityObject, x => x.Quantity, () =>
		{
			OpenTradeAllocator.AllocateSoldQuantities(window.OpenShareTradeObject.OpenTradeQuantityObjects);
		});
	}
}
