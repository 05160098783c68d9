using System.ComponentModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// A payout window whose currency conversion follows the payout's account.
/// </summary>
public interface ICurrencyConversionView : INotifyPropertyChanged
{
	Views.SessionWindowBase This { get; }

	PayoutObject PayoutObject { get; }

	string CurrencyTextBox { get; set; }

	bool IsCurrencyConversionRateTextBoxEnabled { get; set; }
}
