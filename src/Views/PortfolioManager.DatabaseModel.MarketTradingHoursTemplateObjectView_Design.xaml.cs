/*
 * Window that lists market trading hours templates from the session's template controller and lets
 * the user add, edit and delete them. Add and edit open an owned dialog, and delete asks for a
 * yes/no confirmation first. Each of these paths then commits the session's unit of work. Edit and
 * delete act on SelectedMarketTradingHoursTemplateObject and stop early when the template
 * validation helper rejects it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Linq.Expressions;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpo;
using DevExpress.Xpf.Core.Native;
using PortfolioManager.DatabaseModel;

namespace Views {
	[ViewName("MarketTradingHoursTemplates")]
	public sealed partial class MarketTradingHoursTemplateObjectView_Design : SessionWindowBase {
		
		/// <summary>
		/// Backing field for SelectedMarketTradingHoursTemplateObject; it is written only through
		/// SetProperty in that setter.
		/// </summary>
		private MarketTradingHoursTemplateObject _SelectedMarketTradingHoursTemplateObject;
		
		public MarketTradingHoursTemplateObjectView_Design(ViewContext2 portfolioManagerState) : 
				base(portfolioManagerState, true) {
			this.InitializeComponent();
		}
		
		private void NewButton_Click(object sender, System.Windows.RoutedEventArgs e) {
			IModelHolder<PortfolioManager.DatabaseModel.MarketTradingHoursTemplateObject> templateSource = Session.GetTemplateMarketHoursController().GetTemplateObjectSet();
			DialogHelper.ShowOwnedDialog(() => new AddMarketTradingHoursTemplateWindow(this.PortfolioManagerState, templateSource), this);
			// CommitChanges runs after ShowOwnedDialog returns, whatever the dialog did.
			Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
		}
		
		private void DeleteButton_Click(object sender, System.Windows.RoutedEventArgs e) {
			if (ValidationHelpers.ValidateMarketTradingHoursTemplate(this, SelectedMarketTradingHoursTemplateObject)) {
				if (ValidationHelpers.ConfirmYesNo(this)) {
					// Called before the removal on the next line, with the same templates
					// collection the item is removed from.
					TemplateMarketHoursController.CreateChangeLogWriter(Session.UserObject, Session.GetTemplateMarketHoursController().GetTemplates());
					Session.GetTemplateMarketHoursController().GetTemplates().DeleteItem(SelectedMarketTradingHoursTemplateObject);
					// Commits only on the confirmed path, so a rejected selection or a No answer
					// commits nothing here.
					Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
				}
			}
		}
		
		private void EditButton_Click(object sender, System.Windows.RoutedEventArgs e) {
			if (ValidationHelpers.ValidateMarketTradingHoursTemplate(this, SelectedMarketTradingHoursTemplateObject)) {
				// The edit dialog gets a collection scoped to the selected template, not the full
				// template set that New uses.
				IModelCollection<PortfolioManager.DatabaseModel.MarketTradingHoursTemplateObject, PortfolioManager.DatabaseModel.MarketTradingHoursTemplateObject> selection = Session.GetTemplateMarketHoursController().GetNestedTemplateCollection(SelectedMarketTradingHoursTemplateObject);
				DialogHelper.ShowOwnedDialog(() => new MarketTradingHoursTemplateWindow(this.PortfolioManagerState, selection), this);
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
			}
		}
		
		public SortableBindingList<PortfolioManager.DatabaseModel.MarketTradingHoursTemplateObject> MarketTradingHoursTemplateObjects {
			get {
				// Read through the controller on every get; nothing is cached in this view.
				return Session.GetTemplateMarketHoursController().GetTemplates().DatabaseModelObjectCollection;
			}
		}
		
		public PortfolioManager.DatabaseModel.MarketTradingHoursTemplateObject SelectedMarketTradingHoursTemplateObject {
			get {
				return this._SelectedMarketTradingHoursTemplateObject;
			}
			set {
				// The last argument is built from the getter before SetProperty runs, so the
				// ValueHolder carries the previous selection, not the new value.
				this.SetProperty(ref _SelectedMarketTradingHoursTemplateObject, value, () => this.GetPropertyName(() => this.SelectedMarketTradingHoursTemplateObject), new ValueHolder<PortfolioManager.DatabaseModel.MarketTradingHoursTemplateObject>(SelectedMarketTradingHoursTemplateObject));
			}
		}
	}
}
