using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.PropertyChangedLinker;

public sealed class PayoutAccountLinker
{
	/// <summary>
	/// Sets the account of the payout to the default account of the user.
	/// </summary>
	public static void SetDefaultAccount(ICurrencyConversionView payoutWindow)
	{
		payoutWindow.PayoutObject.AccountObject = payoutWindow.This.Session.UserObject.DefaultAccountObject;
	}

	/// <summary>
	/// If the account of the payout is changed, the target currency follows the currency of the account and the text reports the source and target currency.
	/// </summary>
	public static void LinkPayoutAccount(PropertyChangedLinks propertyChangedLinks, ICurrencyConversionView payoutWindow)
	{
		// Runs only while the payout has an account; clearing the account leaves the conversion
		// unchanged.
		propertyChangedLinks.WatchShallow(payoutWindow.PayoutObject, payout => payout.AccountObject,
			() => payoutWindow.PayoutObject.AccountObject != null,
			() =>
			{
				// The target currency is set first, so the check and the message below read the
				// new account's currency.
				payoutWindow.PayoutObject.CurrencyConversionRateObject.TargetCurrencyObject = payoutWindow.PayoutObject.AccountObject.CurrencyObject;
				CurrencyObject sourcecurrencyobject = payoutWindow.PayoutObject.CurrencyConversionRateObject.SourceCurrencyObject;
				CurrencyObject targetcurrencyobject = payoutWindow.PayoutObject.CurrencyConversionRateObject.TargetCurrencyObject;

				// Rate entry is enabled only when source and target differ, since converting a
				// currency to itself needs no rate.
				payoutWindow.IsCurrencyConversionRateTextBoxEnabled = sourcecurrencyobject != targetcurrencyobject;
				payoutWindow.CurrencyTextBox = $"Currency {sourcecurrencyobject.Code} will be converted to {targetcurrencyobject.Code}";
			});
	}
}
