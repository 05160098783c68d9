/*
 * Checks that an open or close trade row has AccountObject and SourceFileObject set. Both checks
 * go through ValidationHelpers, which is given the control so it can warn.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using System.Windows;

public sealed class TradeRowValidator
{
	public static bool IsOpenTradeValid(FrameworkElement control, OpenTradeBase openTrade)
	{
		return ValidationHelpers.ValidateNotNullWithWarning(control, openTrade, "AccountObject", "SourceFileObject");
	}

	public static bool IsCloseTradeValid(FrameworkElement control, CloseTradeBase closetrade)
	{
		return ValidationHelpers.ValidateNotNullWithWarning(control, closetrade, "AccountObject", "SourceFileObject");
	}
}
