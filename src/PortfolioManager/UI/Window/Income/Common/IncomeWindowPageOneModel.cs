/*
 * Backs the first page of an income window by exposing the session's markets, a selected market
 * and a list of stock tickers. The constructor registers a watch on SelectedMarketObject through
 * PropertyChangedLinks, which is given this model's RaisePropertyChanged. While a market is
 * selected, the watch's callback builds a ticker collection for that market into a field and names
 * StockTickerObjects as the dependent property. StockTickerObjects reads from that field and
 * passes the session's full ticker list as the fallback for before any market is chosen.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using PortfolioManager.Util.PropertyChangedLinker;
using System.Linq.Expressions;

namespace PortfolioManager.UI.Window.Income.Common
{
	//This class holds all the logic so that we can link the model to the view
	public class IncomeWindowPageOneModel : SimpleBindableObject
	{
		#region Fields

		private readonly IIncomeWizardContext incomeWindow;

		private readonly PropertyChangedLinks propertyChangedLinks;

		private MarketObject selectedMarketObject;

		private TickerCollection<StockTickerObject, StockTickerObject> filteredStockTickerObjects;

		#endregion

		#region Constructors

		public IncomeWindowPageOneModel(IIncomeWizardContext incomeWindow)
		{
			this.incomeWindow = incomeWindow;

			this.propertyChangedLinks = new PropertyChangedLinks(this.RaisePropertyChanged);

			this.IncomeWindowPageOneModelSetCollection(incomeWindow);
		}

		/// <summary>
		/// Bind the on SelectedMarketObject changed property to the StockTickerObject collection
		/// </summary>
		private void IncomeWindowPageOneModelSetCollection(IIncomeWizardContext incomeWindow)
		{
			this.propertyChangedLinks.WatchShallow<IncomeWindowPageOneModel, MarketObject, SortableBindingList<StockTickerObject>>(this,
				model => model.SelectedMarketObject,
				() => this.SelectedMarketObject != null,
			   () =>
			   {
					// Only this callback assigns the field, and never to null, so once a market
					// has been picked the page keeps a market-specific list.
					this.filteredStockTickerObjects = new TickerCollection<StockTickerObject, StockTickerObject>(incomeWindow.This.Session.GetSessionProvider(), false, this.SelectedMarketObject, TickerRepository.CreateStockTicker);
				},
				() => this.StockTickerObjects);
		}
		
		#endregion

		#region Properties

		public SortableBindingList<MarketObject> MarketObjects
		{
			get
			{
				// Read fresh from the session's market cache on every get rather than stored in a
				// field.
				return this.incomeWindow.This.Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;
			}
		}

		public MarketObject SelectedMarketObject
		{
			get { return this.selectedMarketObject; }
			set { this.SetProperty(ref this.selectedMarketObject, value, () => this.GetPropertyName(() => this.SelectedMarketObject), new { this.SelectedMarketObject }); }
		}

		public SortableBindingList<StockTickerObject> StockTickerObjects
		{
			get
			{
				return FunctionalExtensions.MapOrDefault(this.filteredStockTickerObjects,
					tickers => tickers.GetTickers().DatabaseModelObjectCollection,
					this.incomeWindow.This.Session.GetStockTickerCollection().GetTickers().DatabaseModelObjectCollection);
			}
		}

		#endregion
	}
}
