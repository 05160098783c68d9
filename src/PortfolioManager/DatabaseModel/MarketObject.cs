/*
 * Persistent XPO class for a market. A market links to a currency and a trading-hours template and
 * owns aggregated collections of data feeds, tickers, symbols and formula values. It also tracks
 * which users have chosen it as their default ordinary or FX market. IsDefaultForCurrentUser is
 * computed from those two user lists, so callers raise its change notice by hand.
 */
#pragma warning disable 1591

namespace PortfolioManager.DatabaseModel
{
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;
	using System;
	using System.Linq;
	using System.Collections.Generic;


	public class MarketObject : ModelObjectBase {
	    public MarketObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }


		private ModelKey<MarketObject> typeSafeMarketObjectId;
		
		/// <summary>
		/// Unlike the layout classes, this override sets no default values.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
		
		[NonPersistent]
		public ModelKey<MarketObject> TypeSafeMarketObjectID { get { if ( typeSafeMarketObjectId == null )  typeSafeMarketObjectId = (ModelKey<MarketObject>)this;  return typeSafeMarketObjectId; } }
		
		/// <summary>
		/// This list and DefaultFxMarketUserObjects are two separate associations with UserObject,
		/// so one market can be an ordinary default for some users and an FX default for others.
		/// </summary>
		[Association(@"DefaultOrdinaryMarketObject-DefaultOrdinaryMarketUserObjects")]
		public IList<UserObject> DefaultOrdinaryMarketUserObjects { get { return GetList<UserObject>("DefaultOrdinaryMarketUserObjects"); } }
		[Association(@"DefaultFxMarketObject-DefaultFxMarketUserObjects")]
		public IList<UserObject> DefaultFxMarketUserObjects { get { return GetList<UserObject>("DefaultFxMarketUserObjects"); } }
		/// <summary>
		/// Aggregated collections are deleted with the market, which covers data feeds, ticker
		/// bases, symbols, and testing and saved values.
		/// </summary>
		[Aggregated, Association(@"MarketObject-DataFeedObjects")]
		public IList<DataFeedObject> DataFeedObjects { get { return GetList<DataFeedObject>("DataFeedObjects"); } }
		[Aggregated, Association(@"MarketObject-TickerBaseObjects")]
		public IList<TickerBaseObject> TickerBaseObjects { get { return GetList<TickerBaseObject>("TickerBaseObjects"); } }
		[Aggregated, Association(@"MarketObject-SymbolObjects")]
		public IList<SymbolObject> SymbolObjects { get { return GetList<SymbolObject>("SymbolObjects"); } }
		[Aggregated, Association(@"MarketObject-MarketTestingValueObjects")]
		public IList<PortfolioManager.DatabaseModel.Formula.MarketTestingValueObject> MarketTestingValueObjects { get { return GetList<PortfolioManager.DatabaseModel.Formula.MarketTestingValueObject>("MarketTestingValueObjects"); } }
		[Aggregated, Association(@"MarketObject-MarketSavedValueObjects")]
		public IList<PortfolioManager.DatabaseModel.Formula.MarketSavedValueObject> MarketSavedValueObjects { get { return GetList<PortfolioManager.DatabaseModel.Formula.MarketSavedValueObject>("MarketSavedValueObjects"); } }
		
		/// <summary>
		/// The value is true when the user whose Oid matches CurrentUserObjectId() appears in
		/// either default list. For example, a user found only in DefaultFxMarketUserObjects still
		/// makes it true. Because the value is an alias, it can also be used in criteria.
		/// </summary>
		[PersistentAlias("(DefaultOrdinaryMarketUserObjects[Oid = CurrentUserObjectId()].Single() is not null) or (DefaultFxMarketUserObjects[Oid = CurrentUserObjectId()].Single() is not null)")]
		public bool IsDefaultForCurrentUser {
			// EvaluateAlias evaluates the expression above on this object, and Convert.ToBoolean
			// turns the returned object into a bool.
			get { return Convert.ToBoolean(EvaluateAlias("IsDefaultForCurrentUser")); }
		}
		
		/// <summary>
		/// No field backs the alias, so changing a user's default market raises no notice for it;
		/// call this method after such a change so bound views refresh.
		/// </summary>
		public void OnIsDefaultForCurrentUserChanged() {
			OnChanged("IsDefaultForCurrentUser");
		}
		
		private bool markedForDeletion;
		[Indexed]
		public bool MarkedForDeletion {
			get { return markedForDeletion; }
			set { SetPropertyValue<bool>("MarkedForDeletion", ref markedForDeletion, value); }
		}
		
		private MarketType marketType;
		public MarketType MarketType {
			get { return marketType; }
			set { SetPropertyValue<MarketType>("MarketType", ref marketType, value); }
		}
		
		private string name;
		/// <summary>
		/// The unique index covers Name alone, so no two markets may share a name.
		/// </summary>
		[Size(64), Indexed(Unique=true)]
		public string Name {
			get { return name; }
			set { SetPropertyValue<string>("Name", ref name, value); }
		}
		
		private CurrencyObject currencyObject;
		[Association(@"CurrencyObject-MarketObjects")]
		public CurrencyObject CurrencyObject {
			get { return currencyObject; }
			set { SetPropertyValue<CurrencyObject>("CurrencyObject", ref currencyObject, value); }
		}
		
		private MarketTradingHoursTemplateObject marketTradingHoursTemplateObject;
		[Association(@"MarketTradingHoursTemplateObject-MarketObjects")]
		public MarketTradingHoursTemplateObject MarketTradingHoursTemplateObject {
			get { return marketTradingHoursTemplateObject; }
			set { SetPropertyValue<MarketTradingHoursTemplateObject>("MarketTradingHoursTemplateObject", ref marketTradingHoursTemplateObject, value); }
		}
	}

}

#pragma warning restore 1591
