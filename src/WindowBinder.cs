using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.PropertyChangedLinker;

/// <summary>
/// Wires the income reinvestment windows (new and edit): the trade's conversion target follows
/// its account, and a new reinvestment starts on the user's default account and brokerage.
/// </summary>
public sealed class WindowBinder
{
	/// <summary>
	/// The links of a new reinvestment: the same as those of an edited one.
	/// </summary>
	public static void Initialize(PropertyChangedLinks propertyChangedLinks, ICurrencyConversionView2 window)
	{
		Link(propertyChangedLinks, window);
	}

	/// <summary>
	/// Sets the account and brokerage formula of the new reinvestment to the user's defaults.
	/// </summary>
	public static void InitializeErrorHelperHelperWindow(ICurrencyConversionView2 window)
	{
		window.OpenShareTradeObject.AccountObject = window.This.Session.UserObject.DefaultAccountObject;
		window.OpenShareTradeObject.BrokerageFormulaObject = window.This.Session.UserObject.DefaultBrokerageFormulaObject;
	}

	/// <summary>
	/// When the trade's account changes, the conversion target becomes the account's currency,
	/// and the rate can be entered only when it differs from the source currency.
	/// </summary>
	public static void Link(PropertyChangedLinks propertyChangedLinks, ICurrencyConversionView2 window)
	{
		propertyChangedLinks.WatchShallow(window.OpenShareTradeObject, trade => trade.AccountObject,
			() => window.OpenShareTradeObject.AccountObject != null,
			() =>
			{
				CurrencyConversionRateObject rate = window.OpenShareTradeObject.CurrencyConversionRateObject;
				rate.TargetCurrencyObject = window.OpenShareTradeObject.AccountObject.CurrencyObject;
				window.IsCurrencyConversionRateEnabled = rate.SourceCurrencyObject != rate.TargetCurrencyObject;
			});
	}
}
