using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.UI.Window.Trade.Entry.Common;

public sealed class OpenMarginTradeLinker
{
	/// <summary>
	/// Sets two property changed relations for the OpenMarginTradeBaseObject, that assure correct modification of all output value formulas, if either FixedMargin or LeverageOrMarginPerContract are changed.
	/// </summary>
	public static void LinkOpenMarginTrade(PropertyChangedLinks propertyChangedLinks, IOpenTradeWindow2 common)
	{
		// Skips the update while OutputFieldFormulas is null; each change pushes the new flag into
		// every output formula.
		propertyChangedLinks.WatchShallow(common.OpenMarginTradeBaseObject, trade => trade.IsFixedMargin,
			() => common.OutputFieldFormulas != null,
			() => common.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas("IsFixedMargin",
				common.OpenMarginTradeBaseObject.IsFixedMargin));
		propertyChangedLinks.WatchShallow(common.OpenMarginTradeBaseObject,
			trade => trade.LeverageOrMarginPerContract,
			() => common.OutputFieldFormulas != null,
			() =>
			{
				// The same value feeds both the plain and the Rec parameter, so formulas using
				// either name stay in step.
				common.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
					"LeverageOrMarginPerContract", common.OpenMarginTradeBaseObject.LeverageOrMarginPerContract);
				common.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
					"LeverageOrMarginPerContractRec", common.OpenMarginTradeBaseObject.LeverageOrMarginPerContract);
			});
	}
}
