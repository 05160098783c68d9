/*
 * Dialog that applies a stock split. The XAML edits a StockSplitModel and picks a ticker from
 * StockTickerObjects. Save validates the model, and when it has no errors it applies the split
 * through OpenTradeQueryBuilder for the session's user and then closes. On errors the dialog shows
 * them and stays open for correction. Close discards input without applying anything.
 */
using System.Windows;
using PortfolioManager.UI.Window.Trade.Adjustment.StockSplit;
using PortfolioManager.Validation.Validator.UI.Window.Trade.Adjustment.StockSplit;
using PortfolioManager.DatabaseModel;

namespace Views
{
	[ViewName("StockSplit")]
	public sealed partial class StockSplitWindow
	{
		private readonly PortfolioManager.UI.Window.Trade.Adjustment.StockSplit.StockSplitModel stockSplitModel;

		public StockSplitWindow(ViewContext2 context) : base(context, false)
		{
			// The model exists before InitializeComponent, so bindings to StockSplitModel never
			// see null.
			stockSplitModel = new PortfolioManager.UI.Window.Trade.Adjustment.StockSplit.StockSplitModel();
			InitializeComponent();
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			PortfolioManager.Validation.Validator.UI.Window.Trade.Adjustment.StockSplit.StockSplitModelValidator validator = new PortfolioManager.Validation.Validator.UI.Window.Trade.Adjustment.StockSplit.StockSplitModelValidator(StockSplitModel);
			if (!validator.Errors.HasErrors)
			{
				// Every split setting comes from the validated model, including whether the split
				// applies to all users or only the current one.
				OpenTradeQueryBuilder.ApplyStockSplit(Session.UserObject.TypeSafeUserObjectID, (ModelKey<PortfolioManager.DatabaseModel.StockTickerObject>)StockSplitModel.SelectedStockTickerObject, StockSplitModel.EffectiveDateTime, StockSplitModel.OriginalQuantity, StockSplitModel.NewQuantity, StockSplitModel.RoundingType, StockSplitModel.ApplyToAllUsers);
				Close();
				return;
			}
			ValidationHelpers.ShowValidationErrors(this, validator.Errors);
		}

		public SortableBindingList<PortfolioManager.DatabaseModel.StockTickerObject> StockTickerObjects
		{
			get
			{
				// Queried from the session on each read rather than cached in a field.
				return Session.GetStockTickerCollection().GetTickers().DatabaseModelObjectCollection;
			}
		}

		public PortfolioManager.UI.Window.Trade.Adjustment.StockSplit.StockSplitModel StockSplitModel
		{
			get
			{
				return stockSplitModel;
			}
		}
	}
}
